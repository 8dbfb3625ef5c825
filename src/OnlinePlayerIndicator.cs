/*
 * Shows a camera-facing balloon above a piece. For the local player's color, the balloon appears
 * when the clock first runs, fades in, then after two seconds fades out and removes this
 * component. For the other color, it fades in and cycles thinking textures between BeginThinking
 * and EndThinking calls, then fades out and hides.
 */
using System;
using UnityEngine;

[Serializable]
public class OnlinePlayerIndicator : MonoBehaviour
{
    [NonSerialized]
    public int color;

    public Texture2D[] reconnectingTextures;
    public Texture2D[] thinkingTextures;
    private Renderer balloonRenderer;
    private Quaternion initialRotation;
    private float timer;
    private float alpha;
    private bool thinking;

    public virtual void BeginThinking()
    {
        thinking = true;
    }

    public virtual void EndThinking()
    {
        thinking = false;
    }

    public virtual void Start()
    {
        balloonRenderer = transform.Find("info_you").renderer;
        transform.localPosition = new Vector3(0, 1.75f, 0);
        initialRotation = transform.localRotation;

        // A negative timer means the clock has not yet been seen running, and Update does nothing
        // until then.
        timer = -1;
    }

    public virtual void Update()
    {
        if (timer < 0)
        {
            if (Clock.IsPaused())
                return;
            timer = 0;
            if (color == Config.myColor)
            {
                balloonRenderer.enabled = true;
                animation.Play();
            }
        }

        if (color == Config.myColor)
        {
            timer += Time.deltaTime;
            if (timer < 2)
                ExpEase.Out2(ref alpha, 1, -14f);
            else
            {
                ExpEase.Out2(ref alpha, 0, -6f);
                if (alpha < .01f)
                    Destroy(this);
            }
        }
        else
        {
            bool reconnecting = false;
            if (reconnecting || thinking)
            {
                balloonRenderer.enabled = true;
                ExpEase.Out2(ref alpha, 1, -14f);

                Texture2D[] textures = reconnecting ? reconnectingTextures : thinkingTextures;
                // Cycles three textures a second: at Time.time 2.4 with three textures,
                // RoundToInt(7.2) is 7 and 7 % 3 picks index 1.
                int textureIndex = Mathf.RoundToInt(Time.time * 3) % textures.Length;
                balloonRenderer.material.mainTexture = textures[textureIndex];
            }
            else if (balloonRenderer.enabled)
            {
                ExpEase.Out2(ref alpha, 0, -14f);
                if (alpha < .01f)
                    balloonRenderer.enabled = false;
            }
        }

        if (balloonRenderer.enabled)
        {
            Color col = balloonRenderer.material.color;
            col.a = alpha;
            balloonRenderer.material.color = col;
            // Combining the camera rotation with the starting local rotation keeps the balloon
            // turned toward the camera.
            transform.localRotation = Camera.main.transform.rotation*initialRotation;
        }
    }
}
