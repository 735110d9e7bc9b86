/*
 * Flickers this light at random and toggles another object's renderer each frame; Start must run
 * first to fetch both components.
 */
using UnityEngine;

public class LightScript : MonoBehaviour
{
    private Light light;

    public GameObject slender;

    private int random;
    private int trigger;
    private int check;

    private Renderer renderer;

    // Use this for initialization
    void Start()
    {
        light = GetComponent<Light>();
        renderer = slender.GetComponent<Renderer>();
        renderer.enabled = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Integer Range excludes 100, giving 1 to 99, so values 1–3 trigger about 3% of frames.
        random = Random.Range(1, 100);

        // The light stays off while trigger is 3 or 4, then wraps and counts one flicker.
        if (trigger == 4)
        {
            trigger = 0;
            check += 1;
        }

        if (random < 4)
        {
            trigger += 1;
        }

        if (trigger > 2)
        {
            light.enabled = false;
        }
        else
        {
            light.enabled = true;
        }

        // check starts at 0, so the object shows before the first wrap and again at 5, 10 and so
        // on.
        if (check % 5 == 0)
        {
            renderer.enabled = true;
        }
        else
        {
            renderer.enabled = false;
        }
    }
}
