/*
 * Tests of what the scripts do under Player's stepping: the rows written per deltaTime, the forces
 * on rods, wrapping at the box wall and return from far outside it, and joins of touching rods.
 * OneRod starts a run and destroys all rods but one, so a single body can be placed. Meet builds
 * two rods straight from the prefab, without a run, so only Step's contact test and the scripts'
 * callbacks act on them.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

// The simulation's side: the rows written, the forces, the walls and the joins.
public class SimulationTests
{
    // A started run with one rod left, at that position and with that velocity.
    static GameObject OneRod(Player player, Vector3 position, Vector3 velocity)
    {
        player.Do("start");
        GameObject[] rods = GameObject.FindGameObjectsWithTag("rode");
        foreach (GameObject other in rods.Skip(1))
        {
            // Destroy takes the other rods off the scene list, so later steps move, trigger and
            // count only rods[0].
            Object.Destroy(other);
        }
        rods[0].transform.localPosition = position;
        rods[0].GetComponent<Rigidbody>().velocity = velocity;
        return rods[0];
    }

    // Two rods from the prefab, end to end along y with 1 between the tip and the base, after a step and a frame.
    static GameObject[] Meet(int connexionCntA, int connexionCntB)
    {
        Player player = new Player();
        LevelGenerator generator = GameObject.Find("Main UI").GetComponent<LevelGenerator>();
        Transform a = Object.Instantiate(generator.prefab, new Vector3(0, -30, 0), Quaternion.identity);
        Transform b = Object.Instantiate(generator.prefab, new Vector3(0, 39, 0), Quaternion.identity);
        // Instantiate puts the copies at the root, and setting parent keeps their local values, so
        // under Simulation they stay placed at y −30 and 39.
        a.parent = b.parent = generator.destination.transform;
        a.GetComponent<Snapping>().connexionCnt = connexionCntA;
        b.GetComponent<Snapping>().connexionCnt = connexionCntB;
        // The rods are placed 69 apart, under the 70 of Step's contact test, so the step sends
        // OnCollisionEnter; the frame then runs Update.
        player.Step();
        player.Frame();
        return GameObject.FindGameObjectsWithTag("rode");
    }

    [Fact]
    public void RunWritesARowEveryDeltaTimeAndStopsAtItsDuration()
    {
        Player player = InterfaceTests.NewPlayer(out string folder);
        player.Do("duration 0.0002");
        player.Do("start");
        // 5000 steps are asked for, but the run is expected to stop at its duration of 200 steps,
        // with the button reading Start again.
        Assert.EndsWith("steps passed: 200", player.Do("run 5000"));
        Assert.StartsWith("button: Start", player.Screen());
        string[] rows = File.ReadAllLines(Directory.GetFiles(folder, "*.csv").Single());
        // The first column is the step count, one row every 50 steps.
        Assert.Equal(new[] { "50", "100", "150", "200" }, rows.Select(row => row.Split(',')[0]));
        foreach (string row in rows)
        {
            int[] counts = row.Split(',').Skip(1).Select(int.Parse).ToArray();
            // Twelve counts, one for each connexionCnt from 0 to 11.
            Assert.Equal(12, counts.Length);
            // Each join takes one rod away and adds one connexion: the 100 rods placed are all counted.
            Assert.Equal(100, counts.Select((count, connexionCnt) => count * (connexionCnt + 1)).Sum());
        }
    }

    [Fact]
    public void ForcesGiveRodsInsideAVelocityAndASpin()
    {
        Player player = InterfaceTests.NewPlayer(out _);
        player.Do("start");
        player.Step();
        foreach (GameObject rod in GameObject.FindGameObjectsWithTag("rode"))
        {
            Assert.NotEqual(Vector3.zero, rod.GetComponent<Rigidbody>().velocity);
            // Only the magnitude is fixed, checked to 2 decimals; at stepTime 0.02 this turns each
            // rod 72° per step.
            Assert.Equal(62.83, Vector3.Magnitude(rod.GetComponent<Rigidbody>().angularVelocity), 2);
        }
    }

    [Fact]
    public void RodLeavingMainSpaceIsWrapped()
    {
        Player player = InterfaceTests.NewPlayer(out _);
        // The side is about 303: 140 is in, 160 is out, and 160 comes back one side length less.
        GameObject rod = OneRod(player, new Vector3(140, 5, 0), new Vector3(1000, 0, 0));
        player.Step();
        float side = GameObject.Find("Main UI").GetComponent<Parameters>().sideVolume;
        // During the step the rod moved 1000 × 0.02 = 20 in x, from 140 to 160, and was then
        // wrapped back by one side length.
        Assert.Equal(new Vector3(160 - side, 5, 0), rod.transform.localPosition);
    }

    [Fact]
    public void RodFarOutIsPutBack()
    {
        Player player = InterfaceTests.NewPlayer(out _);
        GameObject rod = OneRod(player, new Vector3(500, 0, 0), Vector3.zero);
        player.Step();
        // A rod at x = 500, far beyond the half side of about 151, is expected at the origin after
        // one step.
        Assert.Equal(Vector3.zero, rod.transform.localPosition);
    }

    [Fact]
    public void RodFarOutOnANegativeAxisIsPutBack()
    {
        Player player = InterfaceTests.NewPlayer(out _);
        GameObject rod = OneRod(player, new Vector3(0, 0, -500), Vector3.zero);
        player.Step();
        Assert.Equal(Vector3.zero, rod.transform.localPosition);
    }

    [Fact]
    public void RodsMeetingEndToEndJoin()
    {
        // The two rods become one rod with count 1, a length of 70 (35 + 35) and a colour set by
        // the scripts.
        GameObject rod = Assert.Single(Meet(0, 0));
        Assert.Equal(1, rod.GetComponent<Snapping>().connexionCnt);
        Assert.Equal(70, rod.transform.localScale.y);
        Assert.Equal(new Color(0.082353f, 0.917647f, 0, 0), rod.GetComponent<Renderer>().material.color);
    }

    [Fact]
    public void JoinKeepsTheConnexionCountAtMost11()
    {
        // A join adds the two counts plus one. 6 + 5 + 1 = 12 would pass 11, so those rods stay
        // apart, while 5 + 5 + 1 gives exactly 11.
        Assert.Equal(2, Meet(6, 5).Length);
        Assert.Equal(11, Assert.Single(Meet(5, 5)).GetComponent<Snapping>().connexionCnt);
    }

    [Fact]
    public void StepsBeforeTheFirstStartRaiseNothing()
    {
        TextWriter console = Console.Out;
        StringWriter shown = new StringWriter();
        // The output is captured because Call prints exceptions instead of throwing them; none
        // should appear from steps run before any start.
        Console.SetOut(shown);
        new Player().Do("run 5");
        Console.SetOut(console);
        Assert.DoesNotContain("Exception", shown.ToString());
    }
}
