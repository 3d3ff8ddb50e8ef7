/*
 * Fills every object tagged "space" with 100 molecules at random free spots. Each cube is first
 * sized so that it holds the volume for one molecule, based on the volume and concentration in
 * Parameters. The side length is written back to Parameters.sideVolume, where the boundary scripts
 * read it.
 */
using UnityEngine;

public class LevelGenerator : MonoBehaviour
{
    public GameObject destination;
    public Transform prefab;

    // Generates randomly all molecules depending on the concentration and the the side volume of the cube-shaped
    // simulation space
    public void Generate()
    {
        Debug.Log("Generating terrain");
        float vol = gameObject.GetComponent<Parameters>().volumeReal;
        float conc = gameObject.GetComponent<Parameters>().concentration;
        float nbRods = conc * vol * Mathf.Pow(10,8) * 6.022141f; // 6.022141 * 10 * 23/liters
        float volCm3 = vol * Mathf.Pow(10, 19) * 100;
        float volRod = volCm3 / nbRods;
        // The exponent 0.33 gives close to a cube root, for example a volRod of 1,000,000 gives a
        // side of about 95.5.
        float side = Mathf.Pow(volRod,0.33f);
        gameObject.GetComponent<Parameters>().sideVolume = side;
        GameObject[] spaces = GameObject.FindGameObjectsWithTag("space");
        foreach (GameObject space in spaces)
        {
            space.transform.localScale = new Vector3(side, side, side);
            // Turned off so that CheckSphere does not count the cube's own collider as an overlap,
            // and turned back on once placement ends.
            space.GetComponent<Collider>().enabled = false;
            for (int i = 0; i < 100; i++)
            {
                // Picks a uniform point inside the cube: a cube at 0 with side 100 gives -50 to 50
                // on each axis.
                Vector3 randPos = space.transform.localPosition - new Vector3(space.transform.localScale.x/2, space.transform.localScale.y/2, space.transform.localScale.z/2) + new Vector3(Random.value*space.transform.localScale.x, Random.value*space.transform.localScale.y, Random.value*space.transform.localScale.z);
                if (Physics.CheckSphere(randPos, 35))
                {
                    // Repeats this index when the spot is taken, so each cube ends up with exactly
                    // 100 molecules.
                    i--;
                }
                else
                {
                    Transform clone;
                    clone = Instantiate(prefab, Vector3.zero, Random.rotation);
                    clone.parent = destination.transform;
                    clone.localPosition = randPos;
                }
            }
            space.GetComponent<Collider>().enabled = true;
        }
        Debug.Break();
    }
}
