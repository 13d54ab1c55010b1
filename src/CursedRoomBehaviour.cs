/*
 * Pulses a Light between two colours while the linked light controller reports it is off, and
 * restores the saved light colour and the renderer's lightmap index when it is on. Start caches
 * the renderer's material, its lightmap index and the light's starting colour. OnEnable then
 * starts a coroutine that reads lightControl.isTurnOn every frame and applies one state or the
 * other.
 */
using UnityEngine;
using System.Collections;

public class CursedRoomBehaviour : MonoBehaviour
{
    public LightControllerBehaviour lightControl;
    
    public Light light;
    
    [HideInInspector]
    public Renderer renderer;
    
    private Material material;
    
    public Color color1 = Color.white;
    
    public Color color2 = Color.black;
    
    public float speed = 1.0f;
    
    /// <summary>
    /// Holds the renderer's own index once Start has run, so the on state can put it back after the
    /// off state has overwritten it.
    /// </summary>
    private int lightmapIndex = 65535;
    
    private Color lightColor = Color.white;
    
    void Start()
    {
        renderer = GetComponent<Renderer>();
        
        if(renderer != null)
        {
            material = renderer.material;
            
            lightmapIndex = renderer.lightmapIndex;
        }
        
        if(light != null)
        {
            lightColor = light.color;
        }
    }
    
    void OnEnable()
    {
        StartCoroutine("CoroutineUpdate");
    }
    
    IEnumerator CoroutineUpdate()
    {
        // OnEnable runs before Start, so the coroutine waits one frame to let Start cache the
        // renderer and material before it checks them.
        yield return null;
        
        if(renderer == null || material == null || lightControl == null)
        {
            yield break;
        }
        
        Color color = Color.white;
        
        while(true)
        {
            if(lightControl.isTurnOn == false)
            {
                renderer.lightmapIndex = 65535;
                
                // ratio swings between 0 and 1 on a sine wave; with speed 1 it is 0.5 (halfway
                // between the colours) at time 0 and 1 (color2) at about 1.57 seconds.
                float ratio = (0.5f + 0.5f * Mathf.Sin(Time.time * speed));
                
                color.r = color1.r + (color2.r - color1.r) * ratio;
                color.g = color1.g + (color2.g - color1.g) * ratio;
                color.b = color1.b + (color2.b - color1.b) * ratio;
                color.a = color1.a + (color2.a - color1.a) * ratio;
                
                light.color = color;
            }
            else
            {
                renderer.lightmapIndex = lightmapIndex;
                
                // Back to the colour saved in Start.
                light.color = lightColor;
            }
            
            yield return null;
        }
    }
}
