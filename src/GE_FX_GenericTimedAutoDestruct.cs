/*
 * Short-lived effect object that removes itself once `lifespan` runs out. While alive it can grow
 * by a fixed amount per frame and fade its mesh's vertex colors. `init` stores the original vertex
 * colors and alphas, and each `Update` scales them by the fraction of the fade window that is
 * left. The vertex count must not change after `init`, since the stored arrays are indexed by it.
 */
using UnityEngine;

public class GE_FX_GenericTimedAutoDestruct : MGBaseObject
{
    public float lifespan = 2f;
    public float scaleBy;
    public bool fadeAlphaInMeshColors;
    public float fadeAlphaInMeshColorsStartingAtSecRemaining;
    float[] originalAlphas;
    public bool fadeColorInMeshColors;
    public float fadeColorInMeshColorsStartingAtSecRemaining;
    Color[] originalColors;
    public MeshFilter mf;

    public override void init()
    {
        base.init();

        if (fadeAlphaInMeshColors || fadeColorInMeshColors)
        {
            if (mf != null)
            {
                // Originals are stored once, so each frame's fade is computed from them rather
                // than compounding on the last frame.
                Color[] colors = mf.mesh.colors;

                originalAlphas = new float[colors.Length];

                originalColors = new Color[colors.Length];


                for (int i = 0; i < colors.Length; i++)
                {
                    originalAlphas[i] = colors[i].a;
                    originalColors[i] = colors[i];
                }

                mf.mesh.MarkDynamic();
            }
        }
    }

    public override void Update()
    {
        lifespan -= MGTime.deltaTime;

        // `destruct` is requested but the rest of this update still runs, so the final fade step
        // below is still applied.
        if (lifespan < 0)
        {
            destruct();
        }

        if (scaleBy != 0)
        {
            // The growth is per frame, not per second, so its speed depends on frame rate.
            transform.localScale += new Vector3(scaleBy, scaleBy, scaleBy);
        }

        if (fadeAlphaInMeshColors)
        {
            if (lifespan < fadeAlphaInMeshColorsStartingAtSecRemaining)
            {
                if (mf != null)
                {
                    Color[] colors = mf.mesh.colors;

                    for (int i = 0; i < colors.Length; i++)
                    {
                        if (lifespan > 0f)
                        {
                            // Alpha falls in proportion to the time left: with a 1 s window and
                            // 0.25 s remaining, each alpha is a quarter of its original.
                            colors[i].a = originalAlphas[i] * (lifespan / fadeAlphaInMeshColorsStartingAtSecRemaining);
                        }
                        else
                        {
                            colors[i].a = 0f;
                        }
                    }

                    mf.mesh.colors = colors;
                }
            }
        }

        if (fadeColorInMeshColors)
        {
            if (lifespan < fadeColorInMeshColorsStartingAtSecRemaining)
            {
                if (mf != null)
                {
                    Color[] colors = mf.mesh.colors;

                    for (int i = 0; i < colors.Length; i++)
                    {
                        if (lifespan > 0f)
                        {
                            // Fades the whole color toward clear by the same ratio; once the
                            // lifespan is spent, the colors are set to black.
                            colors[i] = Color.Lerp(Color.clear, originalColors[i], lifespan / fadeColorInMeshColorsStartingAtSecRemaining);
                        }
                        else
                        {
                            colors[i] = Color.black;
                        }
                    }

                    mf.mesh.colors = colors;
                }
            }
        }
    }
}
