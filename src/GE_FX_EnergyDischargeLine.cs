/*
 * A line flash that scales its original mesh colours by fxLineFade each frame and destructs once
 * the fade reaches 0.
 */
using UnityEngine;

public class GE_FX_EnergyDischargeLine : MGBaseObject {
    public MeshFilter fxLineMF;
    
    public Color[] fxLineColorsOriginal;
    public Color[] fxLineColorsCurrent;
    public float fxLineFade = 1;
    public float fxLineDeFadeAccel;
    
    public override void init() {
        base.init();
        
        fxLineColorsOriginal = fxLineMF.mesh.colors;
        fxLineColorsCurrent = fxLineMF.mesh.colors;
        fxLineMF.mesh.MarkDynamic();
    }

    public override void Update() {
        base.Update();
        
        if (fxLineFade > 0) {
            for (int i = 0; i < fxLineColorsOriginal.Length; i++) {
                fxLineColorsCurrent[i] = fxLineColorsOriginal[i]*fxLineFade;
            }
            
            fxLineMF.mesh.colors = fxLineColorsCurrent;
            fxLineFade -= fxLineDeFadeAccel*MGTime.deltaP;
            
            // The fade speed gains 0.005 per deltaP unit and is then multiplied by 1.05 per unit,
            // so the line dims slowly at first and then faster and faster.
            fxLineDeFadeAccel += 0.005f*MGTime.deltaP;
            fxLineDeFadeAccel *= Mathf.Pow(1.05f, MGTime.deltaP);
        } else {
            destruct();
        }
    }
}
