/*
 * xUnit tests that drive Player through typed lines, as a user would. They check the screen line,
 * the slider texts, the Parameters values read on start, the rods placed and the CSV file written
 * to a fresh temporary folder. The scene is a static list, so each new Player first destroys what
 * the previous test left, and parallel runs are turned off for the assembly.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The scene is one for the whole process, as in Unity: tests take turns.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The user's side: sliders, the Start/Stop button, the C key and Quit.
public class InterfaceTests
{
    // A new scene whose output folder is a new temporary one.
    public static Player NewPlayer(out string folder)
    {
        Player player = new Player();
        // The folder gets a random name under the temp path and is not created here, so any .csv
        // found in it came from the run.
        folder = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        player.Do("path " + folder);
        return player;
    }

    [Fact]
    public void SliderShowsItsValueOnLoadAndAfterAMove()
    {
        Player player = new Player();
        // Read before any move, after the constructor's own Start calls.
        Assert.Equal("20 °C", player.ValueText("temperature"));
        Assert.EndsWith("temperature: 25 °C", player.Do("temperature 25"));
    }

    [Fact]
    public void StartReadsTheSlidersAndPlacesTheRods()
    {
        Player player = NewPlayer(out string folder);
        player.Do("temperature 25");
        player.Do("concentration 4000");
        player.Do("duration 0.0002");
        string screen = player.Do("start");

        Parameters parameters = GameObject.Find("Main UI").GetComponent<Parameters>();
        // The expected values are 25 °C as kelvin (25 + 273.15), the slider's 4000 read as 40000,
        // and 0.0002 million steps as 200 steps.
        Assert.Equal(298.15f, parameters.temperature);
        Assert.Equal(40000, parameters.concentration);
        Assert.Equal(200, parameters.duration);
        Assert.Contains("waiting text: shown | panels: hidden", screen);
        // (1e13 / 6.022141 / concentration) ^ 0.33
        Assert.InRange(parameters.sideVolume, 326, 327);
        Vector3[] positions = GameObject.FindGameObjectsWithTag("rode").Select(rod => rod.transform.position).ToArray();
        Assert.Equal(100, positions.Length);
        foreach (Vector3 position in positions)
        {
            // Each rod lies within the half side on every axis, and only the rod itself is closer
            // than 35, one rod's y scale.
            Assert.True(Math.Max(Math.Abs(position.x), Math.Max(Math.Abs(position.y), Math.Abs(position.z))) <= parameters.sideVolume / 2);
            Assert.True(positions.Count(other => Vector3.Magnitude(other - position) < 35) == 1);
        }
        // Start creates exactly one .csv file, which is still empty before any step.
        Assert.Equal("", File.ReadAllText(Assert.Single(Directory.GetFiles(folder, "*.csv"))));
    }

    [Fact]
    public void StopWritesTheRowsSoFarAndClearsTheRods()
    {
        Player player = NewPlayer(out string folder);
        player.Do("start");
        // With deltaTime 50, 120 steps pass steps 50 and 100, hence the two lines expected after
        // stop.
        player.Do("run 120");
        Assert.Equal("button: Start | waiting text: hidden | panels: shown | camera: main | rods by connexionCnt: none", player.Do("stop"));
        Assert.Equal(2, File.ReadAllLines(Directory.GetFiles(folder, "*.csv").Single()).Length);
    }

    [Fact]
    public void KeyCSwitchesTheCameras()
    {
        Player player = new Player();
        Camera main = GameObject.Find("Main camera").GetComponent<Camera>();
        Camera backUp = GameObject.Find("Back-up camera").GetComponent<Camera>();
        player.Do("c");
        Assert.True(!main.enabled && backUp.enabled);
        player.Do("c");
        Assert.True(main.enabled && !backUp.enabled);
    }

    [Fact]
    public void QuitRaisesQuitting()
    {
        bool raised = false;
        Action quitting = () => raised = true;
        Application.quitting += quitting;
        new Player().Do("quit");
        // quitting is a static event that outlives the test, so the same delegate instance is kept
        // in a variable and removed again.
        Application.quitting -= quitting;
        Assert.True(raised);
    }
}
