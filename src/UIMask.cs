/*
 * Fades this renderer in while the picked Pickable's optionIndex matches this mask's, and fades it
 * out otherwise. The alpha is written into materials 0 and 1, so the renderer needs at least two
 * materials.
 */
using UnityEngine;

public class UIMask : MonoBehaviour
{
    public int optionIndex = 0;
    float alpha = 0;
    
    public void Update()
    {
        Pickable picked = Picker.GetPicked();

        if (picked && picked.optionIndex == optionIndex) {
            // The renderer was switched off when the alpha last reached zero, so the fade-in
            // switches it back on.
            if (alpha == 0)
                renderer.enabled = true;
                
            // The alpha changes by 3 per second, so a full fade takes about 0.33 s; for example,
            // 0.9 plus a 0.05 s frame gives min(1.05, 1) = 1.
            alpha = Mathf.Min (alpha + Time.deltaTime * 3, 1);
            Color c;
            
            c = renderer.materials[0].color;
            c.a = alpha;
            renderer.materials[0].color = c;
            
            c = renderer.materials[1].color;
            c.a = alpha;
            renderer.materials[1].color = c;
        } else {
            alpha = Mathf.Max (alpha - Time.deltaTime * 3, 0);

            // At zero the renderer is disabled instead of drawing a fully transparent mask.
            if (alpha == 0) {
                renderer.enabled = false;
            } else {
                Color c;
                
                c = renderer.materials[0].color;
                c.a = alpha;
                renderer.materials[0].color = c;
                
                c = renderer.materials[1].color;
                c.a = alpha;
                renderer.materials[1].color = c;
            }
        }
    }
}
