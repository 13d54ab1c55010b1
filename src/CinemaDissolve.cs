/*
 * Fades a rendered object out or back in by stepping the material's "_DissolvePower" float each
 * frame. start_dissolve and start_invert_dissolve put the dissolve shader or material in place,
 * reset sliceAmount and set the dissolve flag. Update then moves the value until it passes 0 or 1,
 * restores complete_shader and clears the flag. The fade-out path also deactivates the object.
 */
using UnityEngine;

public class CinemaDissolve : MonoBehaviour
{
    public Shader complete_shader;
    public Shader dissolve_shader;

    public Material dissolve_material;

    public bool invert;
    private float sliceAmount = 0f;
  
    public float dissolveSpeed = 1f;

    public GameObject _object;

    bool dissolve = false;

    bool mouseOver = false;

    private void Awake()
    {
        if (_object)
        {
            // The power is zeroed only when _object is assigned.
            GetComponent<Renderer>().material.SetFloat("_DissolvePower", 0);
        }
    }

    public void change_material()
    {
        if (dissolve_material)
        {
            this.GetComponent<Renderer>().material = dissolve_material;
        }
    }

    public void start_dissolve()
    {
        // An assigned dissolve_material replaces the whole material; otherwise only the shader is
        // swapped, so existing material properties are kept.
        if(dissolve_material)
        {
            this.GetComponent<Renderer>().material = dissolve_material;
        }
        else if (this.GetComponent<Renderer>().material.shader != dissolve_shader)
        {
            this.GetComponent<Renderer>().material.shader = dissolve_shader;
        }

        invert = false;
        sliceAmount = 0f;
        dissolve = true;
    }

    public void start_invert_dissolve()
    {
        // Unlike start_dissolve, this ignores dissolve_material, and it zeroes the power only when
        // it swaps the shader.
        if (this.GetComponent<Renderer>().material.shader != dissolve_shader)
        {
            this.GetComponent<Renderer>().material.shader = dissolve_shader;
            this.GetComponent<Renderer>().material.SetFloat("_DissolvePower", 0);
        }



        invert = true;
        sliceAmount = 0f;

        dissolve = true;
    }



    // Update is called once per frame
    void Update()
    {
        if ((dissolve == true))

        {
            if (invert == true)
            {
                sliceAmount += Time.deltaTime * dissolveSpeed;
                // sin(0.9) is about 0.783, so at dissolveSpeed 1 the power passes 1 after about
                // 1.28 seconds.
                transform.GetComponent<Renderer>().material.SetFloat("_DissolvePower", 0 + (Mathf.Sin(0.9f) * sliceAmount));

                if (this.GetComponent<Renderer>().material.GetFloat("_DissolvePower") > 1)
                {
                    dissolve = false;
                    transform.GetComponent<Renderer>().material.shader = complete_shader;


                }
            }
            else
            {
                sliceAmount -= Time.deltaTime * dissolveSpeed;
                // The power starts at 1 and falls at the same rate, dropping below 0 after about
                // 1.28 seconds at speed 1.
                transform.GetComponent<Renderer>().material.SetFloat("_DissolvePower", 1 + (Mathf.Sin(0.9f) * sliceAmount));
                if (this.GetComponent<Renderer>().material.GetFloat("_DissolvePower") < 0)
                {
                    dissolve = false;
                    transform.gameObject.SetActive(false);
                    transform.GetComponent<Renderer>().material.shader = complete_shader;
                }
               

            }
        
        }

    }
}
