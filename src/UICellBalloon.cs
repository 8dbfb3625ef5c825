/*
 * Shows the "Balloon" child for 1.5 seconds after a collider enters the trigger, but only while
 * the shared display flag is on. Update counts the time down, fades out the final moment, turns
 * the balloon toward the main camera and bobs it up and down.
 */
using UnityEngine;

public class UICellBalloon : MonoBehaviour
{
    /// <summary>
    /// Shared by every balloon. While it is off, Update hides each balloon and clears its timer.
    /// </summary>
    static bool s_display = false;
    
    Transform bodyTransform;
    Material bodyMaterial;
    
    /// <summary>
    /// Seconds of display left. It is refilled to 1.5 on entry and cleared on exit.
    /// </summary>
    public float time = 0;

    public static void EnableDisplay()  { s_display = true;  }
    public static void DisableDisplay() { s_display = false; }

    public void Start()
    {
        bodyTransform = transform.Find("Balloon");
        bodyTransform.renderer.enabled = false;
        bodyMaterial = bodyTransform.renderer.material;
    }

    public void OnDisable()
    {
        // The field is only set in Start, so this guards the case where Start has not run yet.
        if (bodyTransform) {
            bodyTransform.renderer.enabled = false;
            time = 0;
        }
    }
    
    public void OnTriggerEnter(Collider other)
    {
        time = 1.5f;
    }

    public void OnTriggerExit(Collider other)
    {
        time = 0;
    }
    
    public void Update()
    {
        if (s_display && time > 0) {
            bodyTransform.renderer.enabled = true;

            time = Mathf.Max (time - Time.deltaTime, 0);
            
            // 指定時間が終了ったらフェードで非表示にする
            float alpha = Mathf.Min (time * 20, 1);
            // With alpha = min(time*20, 1), the balloon stays opaque until the last 0.05 s; at
            // time 0.025 the alpha is 0.5.
            Color color = bodyMaterial.color;
            color.a = alpha;
            bodyMaterial.color = color;
            
            // Billboard
            transform.localRotation = Camera.main.transform.rotation;
            
            // 波打つように上下に動かす
            float height = Mathf.Abs(Mathf.Sin(Time.time * 6)) * 0.2f + 1;
            // The height runs from 1 to 1.2 and repeats about every 0.52 s (π/6), because the
            // absolute sine repeats every half period.
            Vector3 pos = bodyTransform.localPosition;
            pos.y = height;
            bodyTransform.localPosition = pos;
        } else {
            bodyTransform.renderer.enabled = false;
            time = 0;
        }
    }
}
