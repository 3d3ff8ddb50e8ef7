/*
 * Builds, in place of whatever scene was loaded before, the scene the scripts expect, wires their
 * public fields to UI objects and a rod prefab, and then drives the scripts. Do turns a typed line
 * into one of these: a button call, a one-frame key release, an output path, a slider value, or a
 * run of steps. Run alternates Step, which calls FixedUpdate, moves the bodies and then sends
 * trigger and collision callbacks, with Frame, which calls Update. The started set ensures each
 * behaviour gets Start once, and the contacts set ensures touching rods get OnCollisionEnter once
 * per contact. Every callback goes through Call by reflection.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Does what the Unity player does for these scripts: builds the scene they expect, runs their callbacks
/// by name, and takes the user's clicks, slider moves and keys as typed lines.
/// </summary>
public class Player
{
    // Unity's default physics step, in seconds.
    const float stepTime = 0.02f;

    Parameters parameters;
    Buttons buttons;
    CameraManager cameraManager;
    InputField outputPathField;
    GameObject mainSpace, securitySphere;
    /// <summary>
    /// Keyed by the group name given to AddSlider, which is also the word typed in Do to set that
    /// slider, as in "temperature 25".
    /// </summary>
    Dictionary<string, Slider> sliders = new Dictionary<string, Slider>();

    /// <summary>
    /// Entries are never removed, so a behaviour gets Start at most once even if it is later
    /// disabled or deactivated.
    /// </summary>
    HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
    /// <summary>
    /// Holds pairs (a, b) of rods whose centres are within reach, with a earlier than b in the
    /// Rigidbody array. The array follows the scene's creation order, so the same two rods form the
    /// same pair from step to step.
    /// </summary>
    HashSet<(GameObject, GameObject)> contacts = new HashSet<(GameObject, GameObject)>();

    // Loads the scene, in place of any scene loaded before, and starts its behaviours.
    public Player()
    {
        // Inactive objects are included, so everything an earlier Player left in the shared scene
        // is removed. The loop runs over a returned array, so Destroy can take objects off the
        // scene list while it runs.
        foreach (GameObject old in Object.FindObjectsOfType<GameObject>(true))
        {
            Object.Destroy(old);
        }

        // Parameters, Buttons, LevelGenerator and Output share the one object named "Main UI",
        // which the tests look up by that name.
        GameObject mainUI = new GameObject("Main UI");
        parameters = mainUI.AddComponent<Parameters>();
        buttons = mainUI.AddComponent<Buttons>();
        LevelGenerator generator = mainUI.AddComponent<LevelGenerator>();
        mainUI.AddComponent<Output>();

        parameters.temperatureSlider = AddSlider("temperature", 20, "°C");
        parameters.concentrationSlider = AddSlider("concentration", 5000, "mM");
        parameters.volumeRealSlider = AddSlider("volumeReal", 1, "µm³");
        parameters.maxRelativeAngleSlider = AddSlider("maxRelativeAngle", 30, "°");
        parameters.maxTwistAngleAngleSlider = AddSlider("maxTwistAngle", 30, "°");
        parameters.maxPosMarginSlider = AddSlider("maxPosMargin", 20, "");
        parameters.deltaTimeSlider = AddSlider("deltaTime", 50, "steps");
        // The unit is millions of steps: the tests set 0.0002 and expect Parameters.duration to
        // read 200.
        parameters.durationSlider = AddSlider("duration", 0.0006f, "M steps");
        // Do "path ..." rewrites only this text. The tests give each run a fresh temporary folder
        // through it and expect exactly one .csv file there after start.
        outputPathField = new GameObject("Output path").AddComponent<InputField>();
        outputPathField.text = "output";
        parameters.outputPathField = outputPathField;

        buttons.startButton = new GameObject("Start button").AddComponent<Text>();
        buttons.startButton.text = "Start";
        buttons.waitingText = new GameObject("Waiting text").AddComponent<Text>();
        buttons.waitingText.text = "Simulation running";
        buttons.waitingText.gameObject.SetActive(false);
        // Screen reports the panels as shown while any active object has the tag "frame". The
        // tests expect them hidden during a run and shown again after stop.
        new GameObject("Settings panel").tag = "frame";
        new GameObject("Output panel").tag = "frame";

        // Only the main camera starts enabled, and Screen names the camera by mainCamera.enabled;
        // the tests expect the key c to swap the two.
        cameraManager = new GameObject("Cameras").AddComponent<CameraManager>();
        cameraManager.mainCamera = new GameObject("Main camera").AddComponent<Camera>();
        cameraManager.backUpCamera = new GameObject("Back-up camera").AddComponent<Camera>();
        cameraManager.backUpCamera.enabled = false;

        generator.destination = new GameObject("Simulation");
        // Inside measures a rod's distance from this object's position, and Step sends it
        // OnTriggerStay and OnTriggerExit.
        mainSpace = AddChild(generator.destination, "Main space");
        mainSpace.tag = "space";
        mainSpace.AddComponent<Collider>();
        mainSpace.AddComponent<PeriodicBoundary>();
        mainSpace.AddComponent<Forces>();
        // Not under the simulation root; in every step it gets OnTriggerStay for each rod, whether
        // the rod is inside main space or not.
        securitySphere = new GameObject("Security sphere");
        securitySphere.AddComponent<SecuritySphere>();

        // The prefab stays out of the scene, so it gets no callbacks and is not moved, triggered
        // or counted. Only Instantiate copies, which carry its components and field values, take
        // part.
        GameObject rod = GameObject.CreatePrefab("Rod");
        rod.tag = "rode";
        rod.AddComponent<Rigidbody>();
        rod.AddComponent<Collider>();
        rod.AddComponent<Renderer>();
        rod.AddComponent<Snapping>();
        // Step treats two rods as touching when their centres are closer than the sum of their y
        // scales, which is 35 + 35 = 70 for two fresh rods.
        rod.transform.localScale = new Vector3(10, 35, 10);
        generator.prefab = rod.transform;

        // Runs Start on every active behaviour, in scene order, before any input is read.
        StartNew();
    }

    // A slider group: SliderValue, and the children "Slider" and "Value"; the slider's event shows its value.
    SliderValue AddSlider(string name, float value, string unit)
    {
        // The name is both the command word in Do and the key in sliders; a second group with the
        // same name replaces the first in the dictionary.
        GameObject group = new GameObject(name);
        SliderValue sliderValue = group.AddComponent<SliderValue>();
        sliderValue.unit = unit;
        Slider slider = AddChild(group, "Slider").AddComponent<Slider>();
        // The value is set before the handler is attached, so SetTextValue does not run for this
        // initial value. Any Value text shown on load comes from a later call on the scene's
        // behaviours.
        slider.value = value;
        slider.onValueChanged += sliderValue.SetTextValue;
        AddChild(group, "Value").AddComponent<Text>();
        sliders[name] = slider;
        return sliderValue;
    }

    static GameObject AddChild(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.parent = parent.transform;
        return child;
    }

    // Takes one typed line, and returns what the screen shows after it.
    public string Do(string line)
    {
        // Dropping empty entries lets repeated spaces pass. A blank line gives the action "",
        // which ends up as an unknown action.
        string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        string action = words.Length > 0 ? words[0] : "";
        string shown = "";
        // Both words press the same button; whether it starts or stops depends on the scripts'
        // state.
        if ((action == "start" || action == "stop") && words.Length == 1)
        {
            Call(buttons, "StartStop");
        }
        else if (action == "quit" && words.Length == 1)
        {
            Call(buttons, "Quit");
        }
        else if (action == "c" && words.Length == 1)
        {
            // GetKeyUp compares its argument with releasedKey, so c counts as released for exactly
            // one round of Update calls and is cleared afterwards.
            Input.releasedKey = "c";
            Frame();
            Input.releasedKey = null;
        }
        else if (action == "path" && words.Length == 2)
        {
            outputPathField.text = words[1];
        }
        else if (action == "run" && words.Length == 2 && int.TryParse(words[1], out int steps))
        {
            // A zero or negative count runs no steps and is shown as given, since Run returns
            // steps unchanged when the loop does not run.
            shown = "\nsteps passed: " + Run(steps);
        }
        else if (sliders.ContainsKey(action) && words.Length == 2 && float.TryParse(words[1], NumberStyles.Float, CultureInfo.InvariantCulture, out float value))
        {
            // Setting value raises onValueChanged, so SetTextValue has already updated the Value
            // text when ValueText reads it. The number is parsed with the invariant culture, so
            // the decimal mark is '.', as in "duration 0.0002".
            sliders[action].value = value;
            shown = "\n" + action + ": " + ValueText(action);
        }
        else
        {
            // A known word with the wrong number of words, such as "run" alone, is also unknown,
            // and the screen is not appended.
            return "unknown action: " + line;
        }
        return Screen() + shown;
    }

    // What the screen shows: the button, the waiting text, the panels, the camera, and the rods by connexionCnt.
    public string Screen()
    {
        // Only active objects tagged "rode" are counted, and each must carry a Snapping. For
        // example, "0:98 1:1" means 98 rods have connexionCnt 0 and one has 1.
        IEnumerable<string> rods = GameObject.FindGameObjectsWithTag("rode")
            .GroupBy(rod => rod.GetComponent<Snapping>().connexionCnt)
            .OrderBy(group => group.Key)
            .Select(group => group.Key + ":" + group.Count());
        return "button: " + buttons.startButton.text
            + " | waiting text: " + (buttons.waitingText.gameObject.activeInHierarchy ? "shown" : "hidden")
            + " | panels: " + (GameObject.FindGameObjectsWithTag("frame").Length > 0 ? "shown" : "hidden")
            + " | camera: " + (cameraManager.mainCamera.enabled ? "main" : "back-up")
            + " | rods by connexionCnt: " + (rods.Any() ? string.Join(" ", rods) : "none");
    }

    // The Value text of a slider's group.
    public string ValueText(string slider)
    {
        // Finds the child named "Value" by enumerating the children of the slider's group. A name
        // missing from sliders throws KeyNotFoundException, and a group with no Value child makes
        // First throw.
        return sliders[slider].transform.parent.Cast<Transform>().First(child => child.name == "Value").GetComponent<Text>().text;
    }

    // Lets steps physics steps pass, each followed by a frame; fewer if a running simulation stops.
    public int Run(int steps)
    {
        // The running state is read once, before stepping. If nothing was running, all steps
        // always run. If a run was going, the loop ends at the first step after which GetStart is
        // false and returns its number, which is 200 for the tests' duration of 200 steps.
        bool running = parameters.GetStart();
        for (int i = 1; i <= steps; i++)
        {
            Step();
            Frame();
            if (running && !parameters.GetStart())
            {
                return i;
            }
        }
        return steps;
    }

    // One physics step: FixedUpdate, the bodies' moves, then the trigger and collision callbacks.
    public void Step()
    {
        // Behaviours created since the last call, such as rods the scripts instantiate, get Start
        // before their first FixedUpdate.
        StartNew();
        CallAll("FixedUpdate");
        // The array is fixed for the whole step, so rods destroyed by callbacks stay in it; the
        // collision loop therefore checks activeInHierarchy.
        Rigidbody[] rods = Object.FindObjectsOfType<Rigidbody>();
        // Records, per rod and before moving, whether it was inside, so that a rod crossing out
        // this step can be told apart.
        bool[] wasInside = rods.Select(Inside).ToArray();
        foreach (Rigidbody rod in rods)
        {
            // The rods are children of the simulation root, which is neither moved nor turned.
            rod.transform.localPosition += rod.velocity * stepTime;
            // The rod turns by |ω|·stepTime radians about ω's direction, converted to degrees for
            // AngleAxis. For example, the tests' 62.83 rad/s gives 1.2566 rad, or 72° per step. A
            // zero ω gives the identity.
            float turn = Vector3.Magnitude(rod.angularVelocity) * stepTime;
            rod.transform.localRotation = Quaternion.AngleAxis(turn * 180 / MathF.PI, rod.angularVelocity) * rod.transform.localRotation;
        }
        // A rod inside gets OnTriggerStay. A rod gets OnTriggerExit only in the step it crosses
        // out, and no OnTriggerEnter is ever sent.
        for (int i = 0; i < rods.Length; i++)
        {
            Collider collider = rods[i].GetComponent<Collider>();
            if (Inside(rods[i]))
            {
                CallOn(mainSpace, "OnTriggerStay", collider);
            }
            else if (wasInside[i])
            {
                CallOn(mainSpace, "OnTriggerExit", collider);
            }
            CallOn(securitySphere, "OnTriggerStay", collider);
        }
        // Pairs that include a destroyed or deactivated rod are dropped, so a deactivated rod that
        // returns can enter a contact again.
        contacts.RemoveWhere(pair => !pair.Item1.activeInHierarchy || !pair.Item2.activeInHierarchy);
        // World positions are captured after the trigger callbacks, which may have wrapped rods.
        // Below, they are refreshed only for rods that join.
        Vector3[] positions = rods.Select(rod => rod.transform.position).ToArray();
        for (int i = 0; i < rods.Length; i++)
        {
            for (int j = i + 1; j < rods.Length; j++)
            {
                GameObject a = rods[i].gameObject, b = rods[j].gameObject;
                if (!a.activeInHierarchy || !b.activeInHierarchy)
                {
                    continue;
                }
                // As the tests place them, two rods at y −30 and 39 are 69 apart, which is under
                // 35 + 35 = 70, so they count as touching. A pair at or beyond the sum loses its
                // contact, and a later approach enters again.
                if (Vector3.Magnitude(positions[i] - positions[j]) >= a.transform.localScale.y + b.transform.localScale.y)
                {
                    contacts.Remove((a, b));
                }
                else if (contacts.Add((a, b)))
                {
                    // Add is true only for a pair that was not already touching. OnCollisionEnter
                    // goes to a first, and b is skipped if a's handler has destroyed or
                    // deactivated either rod.
                    CallOn(a, "OnCollisionEnter", new Collision(b));
                    if (a.activeInHierarchy && b.activeInHierarchy)
                    {
                        CallOn(b, "OnCollisionEnter", new Collision(a));
                    }
                    // A join moves the rods.
                    positions[i] = a.transform.position;
                    // Later pairs in this same step are tested against these new positions.
                    positions[j] = b.transform.position;
                }
            }
        }
    }

    // One frame: Update on each behaviour.
    public void Frame()
    {
        // Start runs first, so behaviours created by the last step or Update start before their
        // first Update.
        StartNew();
        CallAll("Update");
    }

    // Within sideVolume/2 of Main space's centre on every axis.
    bool Inside(Rigidbody rod)
    {
        // Compares world positions axis by axis, with the bounds included. For example, with
        // sideVolume 303 the half is 151.5, so x = 140 is inside and x = 160 is not.
        Vector3 offset = rod.transform.position - mainSpace.transform.position;
        float half = parameters.sideVolume / 2;
        return Math.Abs(offset.x) <= half && Math.Abs(offset.y) <= half && Math.Abs(offset.z) <= half;
    }

    // Start, once, on each behaviour that has not had it.
    void StartNew()
    {
        // Only behaviours on active objects are found, whether enabled or not. A behaviour on an
        // inactive object gets Start the first time it is found active.
        foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (started.Add(behaviour))
            {
                Call(behaviour, "Start");
            }
        }
    }

    /// <summary>
    /// Only enabled behaviours on active objects are called. The array is taken before any call, so
    /// objects made during the pass wait for the next one, and destroyed ones fail the
    /// activeInHierarchy check.
    /// </summary>
    void CallAll(string method)
    {
        foreach (MonoBehaviour behaviour in Object.FindObjectsOfType<MonoBehaviour>())
        {
            if (behaviour.enabled && behaviour.gameObject.activeInHierarchy)
            {
                Call(behaviour, method);
            }
        }
    }

    /// <summary>
    /// Calls every MonoBehaviour on the target, enabled or not, with the argument as the single
    /// parameter.
    /// </summary>
    void CallOn(GameObject target, string method, object argument)
    {
        foreach (MonoBehaviour behaviour in target.GetComponents<MonoBehaviour>())
        {
            Call(behaviour, method, argument);
        }
    }

    // Calls the method by name if the behaviour has it; an exception is shown, and the player goes on.
    static void Call(MonoBehaviour behaviour, string method, params object[] arguments)
    {
        // Looks the name up among public and non-public instance methods. A name with two
        // overloads makes GetMethod throw, and a wrong parameter count makes Invoke throw an
        // exception that is not caught. Only an exception thrown inside the method arrives wrapped
        // in TargetInvocationException; its inner type and message are printed.
        MethodInfo info = behaviour.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
        try
        {
            info?.Invoke(behaviour, arguments);
        }
        catch (TargetInvocationException e)
        {
            Console.WriteLine(e.InnerException.GetType().Name + ": " + e.InnerException.Message);
        }
    }
}
