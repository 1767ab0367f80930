/*
 * Passes each rendered camera frame through the pixelationEffect material, also in edit mode.
 */
using UnityEngine;
[ExecuteInEditMode]
public class Pixelate : MonoBehaviour
{
     public Material pixelationEffect;
     void OnRenderImage(RenderTexture src,RenderTexture dest)
     {
       Graphics.Blit(src,dest,pixelationEffect);      
     }
}
