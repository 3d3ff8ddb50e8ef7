using UnityEngine;
using System.IO;
using System;

public class Output : MonoBehaviour
{
    string fileName, filePath;
    string file;

    float timeCnt;
    float lastPlot;

    float deltaTime;

    GameObject[] rodes;

    // Use of a string array to save RAM space (space has to be allocated before the script runs : raises a lot of time complexity issues)
    string[] lines;
    int j;

    // Creates a file where all the outputs will be written
    public void CreateFile()
    {
        filePath = GameObject.Find("Main UI").GetComponent<Parameters>().outputPath;
        deltaTime = GameObject.Find("Main UI").GetComponent<Parameters>().deltaTime;

        // A timestamped name gives each run its own file; two starts within the same second share
        // one file and append to it.
        fileName = DateTime.Now.ToString("yyyy-MM-dd_HH-mm-ss") + ".csv";
        file = Path.Combine(filePath, fileName);
        // Uses the duration and deltaTime of this start; FixedUpdate resizes the array again while
        // stopped.
        lines = new string[(int)(gameObject.GetComponent<Parameters>().duration / deltaTime) + 1];

        // Checking if the selected directory exists, if not, creating it; an empty path is the
        // working directory
        if (filePath != "" && !Directory.Exists(filePath))
        {
            Directory.CreateDirectory(filePath);
        }

        // Checking if the file exists, if not creating it
        if (!File.Exists(file))
        {
            using (StreamWriter writer = File.CreateText(file))
            {

            }
            Debug.Log(file + " created for data output");
        }
    }

    // Writing in the file, AT THE END of the simulation, to avoid calling functions too many times, ending up in
    // time complexity issues
    public void WriteToFile()
    {
        using (StreamWriter tw = File.AppendText(file))
        {
            foreach (string line in lines)
            {
                // The first empty slot marks the end of the recorded samples.
                if (line == null)
                {
                    break;
                }
                tw.WriteLine(line);
            }
        }
    }

    // FixedUpdate is called by default each 0,02 seconds in simulation
    private void FixedUpdate()
    {
        if (gameObject.GetComponent<Parameters>().GetStart())
        {
            rodes = GameObject.FindGameObjectsWithTag("rode");
            // Counts physics steps rather than seconds, so deltaTime and duration are measured in
            // steps.
            timeCnt++;
            if (timeCnt >= lastPlot + deltaTime)
            {
                // Each index is a connexionCnt value, 0 to 11, matching the Snapping color range.
                float[] counter = new float[12];

                // Initializing the values to 0
                for (int i = 0; i < 12; i++)
                {
                    counter[i] = 0;
                }

                // Increasing the counter of each molecule depending on its connexionCnt attribute value
                foreach (GameObject rode in rodes)
                {
                    // Relies on connexionCnt staying below 12, which the snapping limit keeps.
                    counter[rode.GetComponent<Snapping>().connexionCnt]++;
                }

                // CSV row: step number followed by the rod counts for each connexionCnt.
                lines[j] += timeCnt + "," + counter[0] + "," + counter[1] + "," + counter[2] + "," + counter[3] + "," + counter[4] + "," + counter[5] + "," + counter[6] + "," + counter[7] + "," + counter[8] + "," + counter[9] + "," + counter[10] + "," + counter[11];
                j++;
                lastPlot = timeCnt;
            }
            if (timeCnt >= gameObject.GetComponent<Parameters>().duration)
            {
                // Reaching the duration stops the run, which also writes the file.
                gameObject.GetComponent<Buttons>().StartStop();
            }
        }
        else
        {
            // Reinitializing all the variables when the simulation is stopped
            timeCnt = 0;
            lastPlot = 0;
            j = 0;
            // Reallocated on every stopped step so a new start begins with an empty buffer.
            lines = new string[(int)(gameObject.GetComponent<Parameters>().duration / gameObject.GetComponent<Parameters>().deltaTime) + 1];
        }
    }
}
