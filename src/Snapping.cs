using UnityEngine;

public class Snapping : MonoBehaviour
{
    private float maxDirectAngle = 90;
    private float maxRelativeAngle;
    private float maxTwistAngle;
    private float maxPosMargin;

    private Material materialColored;
    public Color ObjectColor;
    private Color currentColor;

    private Renderer rend;

    // Original molecule attribute : increased after each addition by the sum of the two connexionCntint value + 1
    public int connexionCnt;

    // Size of the 12 colors array
    private Color[] colors = { new Color(0, 1, 0, 0), new Color(0.082353f, 0.917647f, 0, 0), new Color(0.168627f, 0.831373f, 0, 0), new Color(0.250980f, 0.749020f, 0, 0), new Color(0.333333f, 0.666667f, 0, 0), new Color(0.415686f, 0.584314f, 0, 0), new Color(0.501961f, 0.501961f, 0, 0), new Color(0.584314f, 0.415686f, 0, 0), new Color(0.666667f, 0.333333f, 0, 0), new Color(0.749020f, 0.250980f, 0, 0), new Color(0.831373f, 0.168627f, 0, 0), new Color(1, 0, 0, 0) };
    private Material[] materials = new Material[12];

    void Start()
    {
        maxRelativeAngle = GameObject.Find("Main UI").GetComponent<Parameters>().maxRelativeAngle;
        maxTwistAngle = GameObject.Find("Main UI").GetComponent<Parameters>().maxTwistAngle;
        maxPosMargin = GameObject.Find("Main UI").GetComponent<Parameters>().maxPosMargin;

        // Creating the 12 materials
        for (int i = 0; i < 12; i++)
        {
            materials[i] = new Material(Shader.Find("Diffuse"));
            materials[i].color = colors[i];
        }
    }

    void Update()
    {
        // Changing the molecule's color when connexionCnt attribute increases
        rend = GetComponent<Renderer>();
        // Reassigned every frame, so the color follows connexionCnt as soon as it changes.
        rend.material = materials[connexionCnt];
    }

    // Checks all the snapping conditions (relative angle, twist angle, relative position of connexion to attempt) and snaps the two selected molecules together
    private void OnCollisionEnter(Collision other)
    {
        if (other.gameObject.tag == "rode")
        {
            Debug.Log("Rode touched");
            int connexionCntOther = other.gameObject.GetComponent<Snapping>().connexionCnt;
            float relativeAngle = Vector3.Angle(transform.up, other.transform.up);
            // Requires the other rod to lie on the +up side of this one, so only a head-to-tail
            // contact can join.
            float directAngle = Vector3.Angle(transform.up, other.transform.position - transform.position);
            // The joined count (the two counts plus 1) must stay at 11 or below, so that Update and
            // Output stay in range.
            if (relativeAngle < maxRelativeAngle && directAngle < maxDirectAngle && connexionCnt + connexionCntOther < 11)
            {
                // Tip of this rod and base of the other; joining needs these points within
                // maxPosMargin.
                Vector3 posConnexionAttempt = transform.localPosition + transform.up * transform.localScale.y;
                Vector3 posConnexionConcerned = other.transform.localPosition - other.transform.up * other.transform.localScale.y;

                switch (Vector3.Magnitude(posConnexionConcerned - posConnexionAttempt) < maxPosMargin)
                {
                    case true:
                        // Compares the shortest turn between the Euler y values, so angles near 0
                        // and 360 count as close.
                        switch (Mathf.Abs(Mathf.DeltaAngle(transform.localEulerAngles.y, other.transform.localEulerAngles.y)) < maxTwistAngle)
                        {
                            case true:
                                // Determines which molecule becomes the one that will be destroyed, and decides from which one is made the other
                                // Case where the attempt's connexion count is lower than the one concerned
                                if (connexionCnt < connexionCntOther)
                                {
                                    other.transform.localScale += new Vector3(0, 35, 0) + new Vector3(0, 35, 0) * connexionCnt; // Elongate the other molecule according to the attempt's connexionCnt
                                    // Shifts the survivor back along its axis as it grows.
                                    other.transform.localPosition -= other.transform.up * 35 * (1 + connexionCnt);
                                    other.gameObject.GetComponent<Snapping>().connexionCnt += 1 + connexionCnt; // Increase the other molecule's connexionCnt by (1 + attempt's connexionCnt)
                                    Destroy(gameObject);
                                }
                                // Case where the attempt's connexion count is higher than the one concerned : same code as the previous, except it's inverted
                                else if (connexionCnt > connexionCntOther)
                                {
                                    transform.localScale += new Vector3(0, 35, 0) + new Vector3(0, 35, 0) * connexionCntOther;
                                    transform.localPosition += transform.up * 35 * (1 + connexionCntOther);
                                    connexionCnt += 1 + connexionCntOther;
                                    Destroy(other.gameObject);
                                }
                                // Case where attempt's connexion count and the other's are equal
                                else
                                {
                                    // Setting up the position and the rototion (first a twist then a V rotation)
                                    // The other molecule is the one that is destroyed
                                    transform.localPosition -= (posConnexionAttempt - posConnexionConcerned) / 2;
                                    other.transform.localPosition -= (posConnexionConcerned - posConnexionAttempt) / 2;
                                    float ex = Mathf.DeltaAngle(transform.localEulerAngles.x, other.transform.localEulerAngles.x);
                                    float ey = Mathf.DeltaAngle(transform.localEulerAngles.y, other.transform.localEulerAngles.y);
                                    float ez = Mathf.DeltaAngle(transform.localEulerAngles.z, other.transform.localEulerAngles.z);
                                    transform.Rotate(new Vector3(ex / 2, ey / 2, ez / 2));

                                    // Same chunck of code that the second case (for elongation)
                                    transform.localScale += new Vector3(0, 35, 0) + new Vector3(0, 35, 0) * other.gameObject.GetComponent<Snapping>().connexionCnt;
                                    transform.localPosition += transform.up * 35 * (1 + other.gameObject.GetComponent<Snapping>().connexionCnt);
                                    connexionCnt += 1 + other.gameObject.GetComponent<Snapping>().connexionCnt;
                                    Destroy(other.gameObject);
                                }
                                Debug.Log("Rode attached");
                                break;

                            case false:
                                break;
                        }
                        break;

                    case false:
                        break;
                }
            }
        }
    }
}
