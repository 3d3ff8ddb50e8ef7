/*
 * Starts and stops a simulation run from the UI, using components on the same object. Parameters
 * holds the running flag, LevelGenerator places the molecules and Output creates and later fills
 * the data file. On start, SetStart(true) rereads the UI settings before Generate and CreateFile
 * use them. Tagged frames are hidden while a run goes and shown again when it stops.
 */
using UnityEngine;
using UnityEngine.UI;

public class Buttons : MonoBehaviour
{
    public Text startButton;
    public Text waitingText;

    GameObject[] frames;

    void Start()
    {
        // Taken once here because FindGameObjectsWithTag only returns active objects, so a later
        // search would miss frames that a run has hidden.
        frames = GameObject.FindGameObjectsWithTag("frame");
    }

    public void Quit()
    {
        Application.Quit();
    }

    public void StartStop()
    {
        // Stops the simulation by clearing the pool
        if (gameObject.GetComponent<Parameters>().GetStart())
        {
            Debug.Log("Stoping and cleaning simulation");
            // Once the flag is false, Output's next FixedUpdate clears its buffered lines, so
            // WriteToFile below must run in this same call.
            gameObject.GetComponent<Parameters>().SetStart(false);
            foreach (GameObject frame in frames)
            {
                frame.SetActive(true);
            }
            startButton.GetComponent<Text>().text = "Start";
            waitingText.gameObject.SetActive(false);
            gameObject.GetComponent<Output>().WriteToFile();
            // Rods are searched for again at this point because the run creates and destroys them.
            foreach (GameObject rode in GameObject.FindGameObjectsWithTag("rode"))
            {
                Destroy(rode);
            }
        }
        // Starts the simulation by reading from parameters, creating the file where the data is written, and placing all mollecules
        else
        {
            Debug.Log("Starting simulation");
            gameObject.GetComponent<Parameters>().SetStart(true);
            foreach (GameObject frame in frames)
            {
                frame.SetActive(false);
            }
            startButton.GetComponent<Text>().text = "Stop";
            waitingText.gameObject.SetActive(true);
            gameObject.GetComponent<LevelGenerator>().Generate();
            gameObject.GetComponent<Output>().CreateFile();
        }
    }
}
