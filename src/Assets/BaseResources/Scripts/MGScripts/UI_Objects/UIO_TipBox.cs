/*
 * Builds a tip card under this object: a titled sliced panel with an underlay, the unlock name
 * beside the title and a close button at the bottom. It adds two horizontal dividers and a rotated
 * vertical one, an icon in the left area and wrapped body text to its right. setTip creates all of
 * these and starts the intro transition. The close button calls closeTip, which resumes the game
 * on release and destroys the tip box.
 */
using UnityEngine;

public class UIO_TipBox : MGBaseObject {

    public UIO_TipBox()
    {
    }

    public override void init()
    {
        base.init();
    }

	public void setTip(string inUnlockType, string inUnlockName, string inBody, string inIcon = "")
    {
        // The title is inUnlockType plus " - ", which is never empty, so objTitle exists for the
        // placement below.
        UIO_SlicedPanel tipPanel = _uiScreen.createCustomObject<UIO_SlicedPanel>("Tip Panel");
        tipPanel.transform.parent = transform;
        tipPanel.initObject("gFrameWithTitle", inUnlockType + " - ", 600.0f, 280.0f, OTTTDAssets.gcol_btnBlue, 0.0f, 0, "font_OTTTD_heading");
        tipPanel.LPZ();

        _uiScreen.CreatePanelUnderlay(tipPanel, OTTTDAssets.gcol_deepBlue, OTTTDAssets.gcol_btnBlue);

        MGSpriteString descriptionString = _uiScreen.createCustomObject<MGSpriteString>("tipName");
        descriptionString.setString(inUnlockName, "font_OTTTD_heading", OTTTDAssets.gcol_uiTeal);
        descriptionString.transform.parent = tipPanel.transform;
        // The name starts 15 units past the title's right border at the same height, so the two
        // read as one line.
        descriptionString.x = tipPanel.objTitle.borderRight + 15.0f;
        descriptionString.ly = tipPanel.objTitle.ly;

        MGBaseObject closeButton = _uiScreen.createFittedLabeledRectangularBtn("CLOSE", OTTTDAssets.gcol_btnOrange, 
            OTTTDAssets.gcol_btnTextLabelDarkBlue, tipPanel, false, _uiScreen._innerPaddingSide * 2.0f, 1.0f);
        closeButton.transform.parent = tipPanel.transform;
        closeButton.lx = 0;
        // The button sits at the panel's bottom edge, raised by the vertical inner padding.
        closeButton.ly = -tipPanel.h2 + closeButton.h2 + _uiScreen._innerPaddingVertical;
        closeButton.lz = -10.0f;
        // Registered for every phase, but closeTip acts only on the up phase.
        _uiScreen.setObjectInteraction(closeButton, MGUIInteraction.interactionPhase.all, closeTip, OTTTDAssets.sfx.sfx_uiNegative, 1.25f);

        UIO_StretchedPanel topDivider = _uiScreen.createCustomObject<UIO_StretchedPanel>("Top Divider");
        topDivider.transform.parent = tipPanel.transform;
        topDivider.initObject("gDividerHorThick", string.Empty, tipPanel.w, OTTTDAssets.gcol_btnBlue, 0.0f, 0, string.Empty);
        topDivider.LPZ();
        // titleBarHeight is a third of the frame sprite height, so this divider sits at the bottom
        // of the title slice.
        topDivider.y = tipPanel.borderTop - tipPanel.titleBarHeight;

        UIO_StretchedPanel bottomDivider = _uiScreen.createCustomObject<UIO_StretchedPanel>("Bottom Divider");
        bottomDivider.transform.parent = tipPanel.transform;
        bottomDivider.initObject("gDividerHorThick", string.Empty, tipPanel.w, OTTTDAssets.gcol_btnBlue, 0.0f, 0, string.Empty);
        bottomDivider.LPZ();
        bottomDivider.y = closeButton.borderTop + _uiScreen._innerPaddingVertical;

        UIO_StretchedPanel verticalDivider = _uiScreen.createCustomObject<UIO_StretchedPanel>("Side Divider");
        verticalDivider.transform.parent = tipPanel.transform;
        // The width passed is the gap between the horizontal dividers; after the 90-degree
        // rotation below, that length runs vertically between them.
        verticalDivider.initObject("gDividerHorThick", string.Empty, topDivider.y - bottomDivider.y, OTTTDAssets.gcol_btnBlue, 0f, 0, string.Empty);
        verticalDivider.LPZ();
        // Because w equals that gap, the divider stands one gap-length in from the left border,
        // making the left column as wide as it is tall.
        verticalDivider.x = tipPanel.borderLeft + verticalDivider.w;
        verticalDivider.y = bottomDivider.y + (topDivider.y - bottomDivider.y) * 0.5f;
        verticalDivider.transform.rotation = Quaternion.Euler(0, 0, 90);

        MGBaseObject icon = _uiScreen.createSpriteNamed(inIcon);
        icon.transform.parent = tipPanel.transform;
        icon.transform.localScale = Vector3.one * 1.5f;

        icon.x = tipPanel.borderLeft + verticalDivider.w2;
        icon.y = verticalDivider.y;

        MGSpriteString description = _uiScreen.createCustomObject<MGSpriteString>("description");
        description.alignment = MGSpriteString.stringAlignment.left;
        description.vertAlignment = MGSpriteString.stringVerticalAlignment.center;
        // Wraps the body in the space to the right of the left column, less a 20-unit margin.
        description.lineWidth = tipPanel.w - verticalDivider.w - 20.0f;
        description.setString(inBody, "font_OTTTD_body", OTTTDAssets.gcol_btnBlue);
        description.transform.parent = tipPanel.transform;
        description.lx = verticalDivider.lx + 10.0f;
        description.ly = icon.ly;

        UI_Transition_Item.TemplatePanelPopup(tipPanel.gameObject);
        UI_Transition_Item.TemplateTextSlide(tipPanel.objTitle.transform);
        UI_Transition_Item.TemplateTextSlide(descriptionString.transform);
        UI_Transition_Item.TemplateButton(closeButton.gameObject, true, 0.6f);
        // Transitions are registered on each part first, then triggered once on this object for
        // the intro.
        UI_Transition_Item.Trigger(gameObject, UI_Transition_Item.eTriggerType.intro);
    }

    public void closeTip(MGUIInteraction uiInteraction)
    {
        // Other phases are ignored, so the tip closes only when the press is released.
        if(uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up)
        {
            GE_Main.instance.resumeGame();
            destruct();
        }
    }

    public override void Update()
    {
        base.Update();
    }
}
