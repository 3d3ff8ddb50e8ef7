using UnityEngine;

/// <summary>
/// Attached to a trigger volume; every rod inside it gets a fresh random velocity and spin on each
/// physics step it stays there.
/// </summary>
public class Forces : MonoBehaviour
{
    GameObject mainUI;

    // Start is called before the first frame update
    void Start()
    {
        mainUI = GameObject.Find("Main UI");
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.gameObject.tag == "rode")
        {
            // Computes temperature-dependent parameters (dynamic viscosity and avg speed)
            float temp = mainUI.GetComponent<Parameters>().temperature;
            // Viscosity follows an exponential law in absolute temperature; the exponent grows
            // without bound as temp approaches 140 K, and below that it flips sign.
            float viscosity = 2.414f * Mathf.Pow(10, -5) * Mathf.Pow(10, 247.8f / (temp - 140));
            // Speed squared is proportional to temperature over viscosity, so warmer settings give
            // faster rods.
            float speed = 2.0927f / Mathf.Pow(10,23) * temp / viscosity;
            speed = Mathf.Sqrt(speed);

            // Applies initial speed and spin to the molecule
            other.GetComponent<Rigidbody>().velocity = speed * 1000 * Mathf.Pow(10,9) * Random.onUnitSphere * NextGaussianDouble();
            // Raises Unity's default cap on angular velocity so the spin set below is not clamped.
            other.GetComponent<Rigidbody>().maxAngularVelocity = 2 * Mathf.PI * 100;
            other.GetComponent<Rigidbody>().angularVelocity = 2 * Mathf.PI * Random.onUnitSphere * 10;
        }
    }

    // Generates a normally distributed random number using Box Muller Transform
    public static float NextGaussianDouble()
    {
        float u, v, random;
        float w, c;
        while (true)
        {
            u = 2.0f * Random.value - 1.0f;
            v = 2.0f * Random.value - 1.0f;
            w = u * u + v * v;
            if (w < 1.0f)
            {
                // Polar form: w is strictly inside the unit circle here, so Log(w) is negative and
                // c is real.
                c = Mathf.Sqrt(-2.0f * Mathf.Log(w) / w);
                random = u * c;
                // rejects the random numbers that are too close to 0
                if (!(Mathf.Abs(random) < 0.3f))
                {
                    break;
                }
            }
        }

        // Shifting by 1 keeps most results positive, so the sign of the velocity comes mainly from
        // the unit-sphere direction; with |random| >= 0.3 the result lies outside (0.7, 1.3).
        return random + 1f;
    }
}
