/*
 * Plays a dissolve effect on this object's material from two on-screen buttons. DISSOLVE swaps in
 * dissolve_shader, and Update then moves _DissolvePower each frame: down from 1 normally, or up
 * from 0 when invert is set. Once the value leaves the 0 to 1 range, the material switches to
 * complete_shader and the effect stops. RESET puts the value back at its starting end.
 */
using UnityEngine;

public class DissolveTest : MonoBehaviour
{
    public Shader complete_shader;
    public Shader dissolve_shader;
    public bool invert = false;
    public float dissolveSpeed = .1f;
    private float sliceAmount;
    private bool dissolve;
    private bool mouseOver;

    void Update ()
    {
        if (dissolve)
        {
            if (invert)
            {
                // sliceAmount grows by dissolveSpeed per second, 0.1 per second at the default,
                // and is scaled by a fixed factor before being written.
                sliceAmount += Time.deltaTime * dissolveSpeed;
                transform.GetComponent<Renderer>().material.SetFloat("_DissolvePower", 0 + Mathf.Sin(0.9f) * sliceAmount);

                if (GetComponent<Renderer>().material.GetFloat("_DissolvePower") > 1)
                {
                    dissolve = false;
                    transform.GetComponent<Renderer>().material.shader = complete_shader;
                }
            }
            else
            {
                sliceAmount -= Time.deltaTime * dissolveSpeed;
                transform.GetComponent<Renderer>().material.SetFloat("_DissolvePower", 1 + Mathf.Sin(0.9f) * sliceAmount);

                if (GetComponent<Renderer>().material.GetFloat("_DissolvePower") < 0)
                {
                    dissolve = false;
                    transform.GetComponent<Renderer>().material.shader = complete_shader;
                }
            }
        }
	}

    void OnGUI()
    {
        // No buttons are drawn while dissolving, so RESET works only between runs.
        if(dissolve == true)
            return;

        if(GUI.Button(new Rect(0,0,100,100), "DISSOLVE"))
        {
            if(GetComponent<Renderer>().material.shader != dissolve_shader)
            {
                GetComponent<Renderer>().material.shader = dissolve_shader;
            }

            dissolve = true;
        }
        if(GUI.Button(new Rect(0,120,100,100), "RESET"))
        {
            if (invert)
            {
                transform.GetComponent<Renderer>().material.SetFloat("_DissolvePower", 0);
                sliceAmount = 0;
            }
            else
            {
                transform.GetComponent<Renderer>().material.SetFloat("_DissolvePower", 1);
                sliceAmount = 0;
            }
        }
    }

    void OnMouseEnter()
    {
        mouseOver = true;
    }

    void OnMouseExit()
    {
        mouseOver = false;
    }
}
