/*
 * Drives an in-app purchase shop screen. createScreenArrangement fills a SKU-to-pack table and
 * builds one horizontally scrolling group of pack cells with type tabs. If the store is not yet
 * available, it covers the screen with a connecting box that polls every half second, then either
 * rebuilds or offers a retry. Drag input flows through SlideIap and handleMoved into shared drag
 * fields, which Update turns into damped, clamped scrolling of the cell container. A short tap on
 * a cell starts a purchase behind a spinner; on success the pack's coins and gems, or the premium
 * flag, are granted, storage is saved and the currency display refreshed.
 */
using UnityEngine;

using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Plain record for one store pack: the coin and gem amounts granted when its purchase succeeds,
/// the title shown on its cell, and two flags that choose the badge drawn above the price.
/// </summary>
public class IAP_Item { 
    public bool isPopular = false;
    public bool isBestValue = false;
    public int countCoins = 0;
    public int countGems = 0;
    public string label = string.Empty;

    public IAP_Item(bool isPopular, bool isBestValue, int countCoins,  int countGems,  string label) {
        this.isPopular = isPopular;
        this.isBestValue = isBestValue;
        this.countCoins = countCoins;
        this.countGems = countGems;
        this.label = label;
    }
}

public class UI_Screen_IAP : UI_Screen_BaseOTTTDMenuScreen {
    
    #region Variables
    UIO_SlicedPanel _leftFrame;
    UIO_SlicedPanel _rightFrame;

    /// <summary>
    /// Static, so all instances share it. It is set each time createScreenArrangement runs and read
    /// only when the availability poll gives up, to report how long connecting took; a Retry does
    /// not reset it.
    /// </summary>
    static System.DateTime trackingDateStartConnecting;    

    /// <summary>
    /// Keyed by SKU string with IAP_Item values; filled in createScreenArrangement and read by
    /// CreateIapCell, buyIAP and the purchase success callback.
    /// </summary>
    Hashtable skuLabelsTable;

    enum IapType {
        Coin,
        Gem,
        Combo
    };

    /// <summary>
    /// Chooses which group of cells BuildIapUi builds. Its int value travels through the tab
    /// buttons' interaction intVal and is cast back in SetIapType.
    /// </summary>
    IapType _iapType = IapType.Coin;

    MGBaseObject _iapContainer;
    MGBaseObject _cellContainer;

    float _cellWidth = 250f;
    /// <summary>
    /// Counts cells built in the current group. CreateIapCell uses its current value both as the
    /// cell's x slot and as the cell's index in _cells, then increments it.
    /// </summary>
    int numCells = 0;

    /// <summary>
    /// Drag state shared by SlideIap, handleMoved and Update. _dragPending is true between a down
    /// and an up, and _dragBuffer sums absolute horizontal movement since the down to tell a tap
    /// from a drag. _dragSpeed is the latest horizontal delta, and _scrollPos is kept between the
    /// min and max amounts.
    /// </summary>
    bool _dragPending = false;
    float _dragBuffer = 0f;
    float _dragSpeed = 0f;
    float _scrollPos = 0f;
    float _minScrollAmount = 0f;
    float _maxScrollAmount = 0f;

    MGBaseObject _spinner;

    List<UIO_SlicedPanel> _cells;

    /// <summary>
    /// Debounce for buying: a second tap on the same cell is ignored while _noInteractionTimer is
    /// above zero, and Update counts it down by frame time.
    /// </summary>
    UIO_SlicedPanel _lastInteracted;
    float _noInteractionTimer = 0f;

    // Custom UnLoading Screen
    UIO_SlicedPanel uiBoxLoading;

    #endregion

    #region STANDARD METHODS

    public override void openScreen() {
        // Textures are loaded before the base open and released before the base close, so each
        // open is paired with one unload.
        OTTTDAssets.instance.LoadIAPTextures();
        base.openScreen();
    }

    public override void closeScreen() {
        OTTTDAssets.instance.UnloadIAPTextures();
        base.closeScreen();
    }

    protected override void createScreenArrangement() {

        // Setup skuLabelsTable with the pack values. 
        skuLabelsTable = new Hashtable();

        // Every sku passed to CreateIapCell or bought in buyIAP needs an entry here, since its
        // label and amounts are read from this table.
        skuLabelsTable["iap_id_coins_0"] = new IAP_Item(false, false, 72000, 0,"Piggy Bank Coin Pack");
        skuLabelsTable["iap_id_coins_1"] = new IAP_Item(false, false, 195000, 0,"Mini Mogul Coin Pack");
        skuLabelsTable["iap_id_coins_2"] = new IAP_Item(false, false,  390000, 0, "M4D L007 Coin Pack");
        skuLabelsTable["iap_id_coins_3"] = new IAP_Item(true, false, 840000, 0, "Filthy Lucre Coin Pack");
        skuLabelsTable["iap_id_coins_4"] = new IAP_Item(false, true, 2250000, 0, "Warbucks Coin Pack");

        skuLabelsTable["iap_id_gems_0"] = new IAP_Item(false, false, 0, 12, "Trinkets Gem Pack");
        skuLabelsTable["iap_id_gems_1"] = new IAP_Item(false, false, 0, 32, "Crystal Gem Pack");
        skuLabelsTable["iap_id_gems_2"] = new IAP_Item(true, false, 0, 65, "Major Miner Gem Pack");
        skuLabelsTable["iap_id_gems_3"] = new IAP_Item(true, false, 0, 140, "Big Bling Gem Pack");
        skuLabelsTable["iap_id_gems_4"] = new IAP_Item(false, false, 0, 375, "Iced Out Gem Pack");

        skuLabelsTable["iap_id_coins_and_gems_0"] = new IAP_Item(false, false, 27000, 3, "Snack Pack Combo");
        skuLabelsTable["iap_id_coins_and_gems_1"] = new IAP_Item(true, false, 64800, 9, "Bargain Bag Combo");
        skuLabelsTable["iap_id_coins_and_gems_2"] = new IAP_Item(false, false, 280800, 24, "Happy Meal Combo");
        skuLabelsTable["iap_id_coins_and_gems_3"] = new IAP_Item(false, false, 351000, 49, "Looters Combo");
        skuLabelsTable["iap_id_coins_and_gems_4"] = new IAP_Item(false, true, 756000, 105, "Big Spender Combo");
        skuLabelsTable["iap_id_coins_and_gems_5"] = new IAP_Item(false, false, 2025000, 281, "Bucks & Bling Combo");
        
        // Special Unlock Item (non-consumable)
        skuLabelsTable["iap_id_premium_unlock"] = new IAP_Item(true, false, 0, 0, "VIP Access");


        createBaseElementsWithScreenTitle("SHOP", true);

        BuildIapUi();

        // The connect timestamp is taken before the availability check, so the timeout event
        // covers the whole wait including any retries.
        trackingDateStartConnecting = System.DateTime.Now;
        // When the store is unreachable, a connecting box is shown and polled. The banner and
        // dividers are drawn only on the rebuild that eCheckForAvailability triggers once the
        // store is available.
        if ( !CALVAVEX_Iap.isAvailable() ) {
            BuildUiLoading();
        } else {
            var bg_col_banner = createSpriteNamed( "gCellBurst" );
            bg_col_banner.transform.parent = this.transform;
            
            bg_col_banner.LPZ();
            bg_col_banner.lz = -10f;

            // The horizontal scale makes the banner 10% wider than the screen whatever its sprite
            // width; for example, width 1024 and a 64-wide sprite give 1126.4 / 64 = 17.6.
            bg_col_banner.transform.localScale = new Vector3( (this.width * 1.1f)/ bg_col_banner.w, 5f, 1f );

            MGMeshUtil.setMeshColorOnGameObject( bg_col_banner.gameObject, OTTTDAssets.gcol_transparency75 );
            
            var divTop = createCustomObject<UIO_StretchedPanel>("DividerTop");
            divTop.initObject( "gDividerHorThick", string.Empty, width + 10f, OTTTDAssets.gcol_btnBlue );
            divTop.x = 0f;
            // The top divider sits just under the back button and the bottom one above the tab
            // buttons, framing the cell strip.
            divTop.y = _btnBack.borderBottom - 15f;

            var divBot = createCustomObject<UIO_StretchedPanel>("DividerTop");
            divBot.initObject( "gDividerHorThick", string.Empty, width + 10f, OTTTDAssets.gcol_btnBlue );
            divBot.x = 0f;
            divBot.y = bottomBorder + 145f;
        }
    }

    #endregion

    #region BUILD SCREEN OBJECTS
    void BuildIapUi() {

        // Tab buttons are children of _iapContainer and cells are children of _cellContainer, so
        // destroying both removes the whole previous group. Both are created together, so checking
        // one is enough.
        if ( _iapContainer != null ) {
            _iapContainer.destruct();
            _cellContainer.destruct();
        }

        _zStack = -50f;

        // numCells and _cells must both start empty, because each new cell takes its x slot and
        // its _cells index from numCells.
        numCells = 0; 
        _scrollPos = 0f;
        _minScrollAmount = 0f;
        
        _iapContainer = createCustomObject<MGBaseObject>("iapContainer" );
        _iapContainer.z = -25f;
        _cellContainer = createCustomObject<MGBaseObject>("cellContainer" );
        _cellContainer.z = -40f;

        if (_cells == null) {
            _cells = new List<UIO_SlicedPanel>();
        }
        else {
            _cells.Clear();
        }

        switch ( _iapType ) {
            case IapType.Coin:
                _cells.Add( CreateIapCell( "gCoinsA", "iap_id_coins_0" ) );
                _cells.Add( CreateIapCell("gCoinsB", "iap_id_coins_1") );
                _cells.Add( CreateIapCell("gCoinsC", "iap_id_coins_2") );
                _cells.Add( CreateIapCell("gCoinsC", "iap_id_coins_3") );
                _cells.Add( CreateIapCell("gCoinsC", "iap_id_coins_4") );
                
            break;
            case IapType.Gem:
                _cells.Add( CreateIapCell( "gGemsA", "iap_id_gems_0") );
                _cells.Add( CreateIapCell("gGemsB", "iap_id_gems_1") );
                _cells.Add( CreateIapCell("gGemsC", "iap_id_gems_2") );
            break;
            case IapType.Combo:
                _cells.Add( CreateIapCell( "gComboA", "iap_id_coins_and_gems_0" ) );
                _cells.Add( CreateIapCell( "gComboB", "iap_id_coins_and_gems_1" ) );
                _cells.Add( CreateIapCell( "gComboC", "iap_id_coins_and_gems_2" ) );
                _cells.Add( CreateIapCell( "gComboC", "iap_id_coins_and_gems_3" ) );
                _cells.Add( CreateIapCell( "gComboD", "iap_id_coins_and_gems_4" ) );

            break;
        }

        // This is computed after the cells exist because it depends on numCells. With 5 cells it
        // is leftBorder + 187.5 + 3 × 287.5 = leftBorder + 1050, the x of the cell at index
        // numCells - 2, so full scroll brings that cell to x = 0. Three or fewer cells do not
        // scroll.
        if(numCells > 3) {
            _maxScrollAmount = leftBorder + _cellWidth * 0.75f + (numCells-2) * _cellWidth * 1.15f;
        }
        else {
            _maxScrollAmount = 0f;
        }


        // Drag touch area: full width, 200 less than the screen height, centred 25 up to match the
        // y that Update gives the cell container.
        Rect tRect = new Rect();

        tRect.width = width;
        tRect.height = height - 200f;
        tRect.center = Vector2.up * 25f;

        setObjectInteraction(_iapContainer, MGUIInteraction.interactionPhase.all, SlideIap, tRect );


        // Create buttons to select IAP type

        MGBaseObject coinBtn = createIapHollowButton( "COIN PACKS", IapType.Coin, null );
        coinBtn.lx = leftBorder + coinBtn.w2 + 10f;
        coinBtn.ly = bottomBorder + coinBtn.h2 + 10f;

        MGBaseObject gemBtn = createIapHollowButton( "GEM PACKS", IapType.Gem, null );
        gemBtn.lx = 0f;
        gemBtn.ly = coinBtn.ly;

        MGBaseObject comboBtn = createIapHollowButton( "COMBOS", IapType.Combo, null );
        comboBtn.lx = rightBorder - comboBtn.w2 - 10f;
        comboBtn.ly = coinBtn.ly;

        UI_Transition_Item.TemplateButton(comboBtn.gameObject, false, 0.6f );        
        UI_Transition_Item.TemplateButton(coinBtn.gameObject, false, 0.6f);
        UI_Transition_Item.TemplateButton(gemBtn.gameObject, false, 0.6f);

        UI_Transition_Item.TemplatePanel(new GameObject[] { comboBtn.gameObject, gemBtn.gameObject, coinBtn.gameObject });
        UI_Transition_Item.TemplatePanel(new GameObject[] { gemBtn.gameObject, coinBtn.gameObject });
        
        List<GameObject> iapObjs = new List<GameObject>();

        // Each cell's button container gets an intro delay of i × 0.1, so cells animate in one
        // after another at 0, 0.1, 0.2 seconds and so on.
        for(var i = 0; i < _cells.Count; i++ ) {
            iapObjs.Add( _cells[i].gameObject );
            UI_Transition_Item.TemplateButton(_cells[i].transform.Find("customObj_btnContainer").gameObject, true, i * 0.1f );
        }        

        UI_Transition_Item.Clear();
        UI_Transition_Item.Add(iapObjs.ToArray());
        UI_Transition_Item.SetGroupFadeMove(0f, 0.05f, Vector2.up * 96, 0.8f, 0.25f );

        List<UI_Transition_Item> uiItem = new List<UI_Transition_Item>();

        // Collects every transition item below each cell so that one intro trigger starts them
        // all.
        foreach( GameObject iapObj in iapObjs ) {
            var uiItems = iapObj.GetComponentsInChildren<UI_Transition_Item>();

            foreach( var uiItem_s in uiItems)
                uiItem.Add( uiItem_s );
        }

        UI_Transition_Item.Trigger( uiItem.ToArray(), UI_Transition_Item.eTriggerType.intro );
    }
    
    /// <summary>
    /// Builds a tab button whose interaction carries the pack type as intVal. Tabs for types other
    /// than the current one are drawn dimmed at half transparency.
    /// </summary>
    MGBaseObject createIapHollowButton( string inLabel, IapType inType, System.Action<MGUIInteraction> callback ) {

        var tSlBtn = createCustomObject<UIO_SlicedPanel>( inLabel + " Button" );
        tSlBtn.initObject( "gFrame", string.Empty, 330, 120, OTTTDAssets.gcol_btnBlue);
        tSlBtn.transform.parent = _iapContainer.transform;
        
        tSlBtn.LPZ();

        setObjectInteraction(tSlBtn, MGUIInteraction.interactionPhase.all, SetIapType, OTTTDAssets.sfx.sfx_uiSubtleClick, 1f, string.Empty, (int)inType);

        if( inType != _iapType) {
            MGMeshUtil.setMeshColorOnGameObject( tSlBtn.gameObject, Color.white * OTTTDAssets.gcol_transparency50 );
        }

        var textBtn = createCustomObject<MGSpriteString>(inLabel+"Btn" );
        textBtn.transform.parent = tSlBtn.transform;
        textBtn.LPZ();
        textBtn.alignment = MGSpriteString.stringAlignment.center;
        textBtn.setString( inLabel, "font_OTTTD_heading", OTTTDAssets.gcol_btnBlue, true);

        return tSlBtn;
    }

    /// <summary>
    /// Builds one pack cell for sku in slot numCells at x = leftBorder + 0.75 × width + numCells ×
    /// 1.15 × width. With width 250, cells start 187.5 past leftBorder and repeat every 287.5,
    /// leaving 37.5 between them. The sku's IAP_Item supplies title, amounts and badge, while the
    /// price text comes from the store.
    /// </summary>
    UIO_SlicedPanel CreateIapCell( string inIcon, string sku ) {

        IAP_Item item = null;

        if( skuLabelsTable.ContainsKey( sku )) 
            item= ((IAP_Item)skuLabelsTable[sku]);
        

        var tmpIapCell = createCustomObject<UIO_SlicedPanel>("IapCell_" + inIcon );
        tmpIapCell.transform.parent = _cellContainer.transform;
        tmpIapCell.initObject( "gFrameWithTitle", item.label, _cellWidth, 425f, OTTTDAssets.gcol_uiTeal, 0f, 15f, string.Empty);
        tmpIapCell.centerTextHorizontally();
        tmpIapCell.x = leftBorder + _cellWidth * 0.75f + numCells * _cellWidth * 1.15f;
        tmpIapCell.lz = -50f;

        float tstrWidth = 0f; 

        MGBaseObject rewardStrBase = createCustomObject<MGBaseObject>("SubHeading");
        rewardStrBase.transform.parent = tmpIapCell.transform;
        rewardStrBase.LPZ();
        rewardStrBase.y = tmpIapCell.objTitle.borderBottom - 15f;
        rewardStrBase.lz = -1f;

        MGBaseObject burst = createSpriteNamed("gCellBurst");
        burst.transform.parent = tmpIapCell.transform;
        burst.LPZ();

        burst.ly = tmpIapCell.h2 * 0.25f;
        burst.lz = 2f;

        // The reward line is laid out left to right inside rewardStrBase, with tstrWidth as the
        // running cursor; the whole line is then shifted left by half its total width to centre
        // it.
        if (item.countCoins > 0) {
            MGBaseObject tGold = createSpriteNamed("gCoinGoldIcon");
            tGold.transform.parent = rewardStrBase.transform;
            tGold.LPZ();

            tGold.lx = tGold.w2;
            tGold.transform.localScale = Vector3.one * 0.75f;
            tstrWidth += tGold.w + 5f;

            MGSpriteString tCoins = createCustomObject<MGSpriteString>("coinAmount");
            tCoins.transform.parent = rewardStrBase.transform;
            tCoins.LPZ();
            tCoins.lx = tstrWidth;
            tCoins.setString(item.countCoins.ToString("#,##0"), "font_OTTTD_body", OTTTDAssets.gcol_uiTeal);

            tstrWidth += tCoins.stringWidth;
        }

        if (item.countGems > 0) {
            // The extra 25 is added only when both coins and gems appear. For example, a 40-wide
            // coin icon and 60-wide text put the cursor at 40 + 5 + 60 = 105, then 130 before the
            // gem icon.
            if(item.countCoins > 0)
                tstrWidth += 25; // add extra padding in between gems/coins   

            MGBaseObject tGem = createSpriteNamed("gGemIcon");
            tGem.transform.parent = rewardStrBase.transform;
            tGem.LPZ();
            tGem.lx = tstrWidth;
            tGem.transform.localScale = Vector3.one * 0.75f;
            tstrWidth += tGem.w2;

            MGSpriteString tCoins = createCustomObject<MGSpriteString>("gemAmount");
            tCoins.transform.parent = rewardStrBase.transform;
            tCoins.LPZ();

            tCoins.lx = tstrWidth;
            tCoins.setString(item.countGems.ToString("#,##0"), "font_OTTTD_body", OTTTDAssets.gcol_uiTeal);

            tstrWidth += tCoins.stringWidth;
        }

        rewardStrBase.lx -= tstrWidth * 0.5f;

        MGBaseObject reward = createSpriteNamed(inIcon);
        reward.transform.parent = tmpIapCell.transform;
        reward.LPZ();
        reward.ly = burst.ly;
        reward.lz = -1f;

        MGSpriteString cost = createCustomObject<MGSpriteString>("costAmount");
        cost.transform.parent = tmpIapCell.transform;
        cost.LPZ();
        cost.ly = -tmpIapCell.h2 * 0.45f;
        cost.alignment = MGSpriteString.stringAlignment.center;
        cost.setString(CALVAVEX_Iap.GetPriceString(sku), "font_OTTTD_heading", Color.white);

            MGBaseObject tBuyBtn = createLabeledRectangularBtn("GET IT NOW", OTTTDAssets.gcol_btnOrange, OTTTDAssets.gcol_btnTextLabelDarkBlue, false, 1.3f, 1f);

        tBuyBtn.transform.parent = tmpIapCell.transform;
        tBuyBtn.LPZ();
        tBuyBtn.y = tmpIapCell.borderBottom + tBuyBtn.h2 + 7.5f;

        // The whole cell is the buy target. stringVal carries the sku and intVal the cell's index
        // in _cells, which buyIAP uses to find the panel.
        setObjectInteraction(tmpIapCell, MGUIInteraction.interactionPhase.all, buyIAP, OTTTDAssets.sfx.sfx_uiCoins, 1f, sku, numCells);


        UIO_StretchedPanel tDividerBot = createCustomObject<UIO_StretchedPanel>("Divider Bottom");
        tDividerBot.initObject( "gDividerHorThick", string.Empty, tmpIapCell.w, OTTTDAssets.gcol_uiTeal);
        tDividerBot.transform.parent = tmpIapCell.transform;
        tDividerBot.LPZ();
        tDividerBot.y = tBuyBtn.borderTop + 7.5f;

        UIO_StretchedPanel tDividerTop = createCustomObject<UIO_StretchedPanel>("Divider Top");
        tDividerTop.initObject( "gDividerHor", string.Empty, tmpIapCell.w, OTTTDAssets.gcol_uiTeal);
        tDividerTop.transform.parent = tmpIapCell.transform;
        tDividerTop.LPZ();
        // Mirrors the bottom divider about the price. For example, cost at -95 and the bottom
        // divider at -130 put the top divider at -60, so the price sits midway.
        tDividerTop.y = cost.y + (cost.y - tDividerBot.y);

        // isPopular is checked first, so a pack with both flags shows only the popular badge.
        if (item.isPopular) {
            MGBaseObject tTopLabel = createFittedLabeledRectangularBtn("MOST POPULAR", Color.white, OTTTDAssets.gcol_btnTextLabelDarkBlue, tmpIapCell, false, 0f, 0.75f );
            tTopLabel.transform.parent = tmpIapCell.transform;
            tTopLabel.LPZ();
            tTopLabel.y = tDividerTop.borderTop + tTopLabel.h2;
            tTopLabel.lz = -2f;
        }
        else if (item.isBestValue) {
            MGBaseObject tTopLabel = createFittedLabeledRectangularBtn("BEST VALUE", Color.white, OTTTDAssets.gcol_btnTextLabelDarkBlue, tmpIapCell, false, _innerPaddingSide, 0.75f);
            tTopLabel.transform.parent = tmpIapCell.transform;
            tTopLabel.LPZ();
            tTopLabel.y = tDividerTop.borderTop + tTopLabel.h2;
            tTopLabel.lz = -2f;
        }

        // Incremented last so the index passed to the interaction above matches this cell's
        // position in _cells.
        numCells++;
        return tmpIapCell;    
    }

    #endregion

    #region INTERACTIONS

    /// <summary>
    /// Reacts only on release. Tapping the tab already selected does nothing; any other tab
    /// rebuilds the cells for the new type with the scroll reset to the start.
    /// </summary>
    void SetIapType(MGUIInteraction uiInteraction)
    {
        if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
            if (_iapType == (IapType)uiInteraction.intVal)
                return;

            _iapType = (IapType)uiInteraction.intVal;
            BuildIapUi();
            
        }        
    }

    /// <summary>
    /// Back navigation, also used by the timeout popup's Cancel. It is refused while a purchase is
    /// pending; otherwise it stops this screen's coroutines, including the availability poll, and
    /// opens the screen stored as iapBackScreen.
    /// </summary>
    public override void goBackHandler()
    {
        if (CALVAVEX_Iap.isPending())
            return;

        StopAllCoroutines();
        UI_MenuSystem.instance.openUIScreen(GE_Main.instance.iapBackScreen);
    }

    void buyIAP(MGUIInteraction uiInteraction) {
        // Cells forward their touches to SlideIap as well, so a drag that starts on a cell still
        // scrolls the strip.
        SlideIap(uiInteraction);

        // A release counts as a tap only if the finger moved less than 20 units horizontally since
        // the down; longer drags only scroll.
        if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up && _dragBuffer < 20f) {
            
            if (_spinner != null)
                return;

            // Limit multiple touches

            if (CALVAVEX_Iap.isPending())
                return;

            UIO_SlicedPanel curStore = _cells[uiInteraction.intVal];

            if (curStore != null) {
                // The same cell tapped again within one second of its last tap is ignored. A
                // different cell is accepted at once and restarts the timer.
                if (_lastInteracted != null && _lastInteracted == curStore) {
                    if (_noInteractionTimer > 0f) 
                        return;
                }

                UI_Transition_Item.Trigger(curStore.gameObject, UI_Transition_Item.eTriggerType.intro);
                _lastInteracted = curStore;
                _noInteractionTimer = 1f;
            }

            string sku = uiInteraction.stringVal;

            if ( skuLabelsTable.ContainsKey( sku )) { 
                IAP_Item c_item = (IAP_Item)skuLabelsTable[ sku ];

                Debug.Log("purchase: " + c_item.label + " = " + c_item.countCoins + " , " + c_item.countGems);

                // Log Event of button click
                CALVAVEX_Tracking.Event("iAP", "Click", sku);

                // Start time for the failure event, which reports elapsed seconds rounded to a
                // whole number.
                System.DateTime dateStartPurchase = System.DateTime.Now;
                createSpinner();
                _spinner.lz = -100f;

                // The first callback handles success and the second failure. Both destroy the
                // spinner, set a half-second tap cooldown and reset the z stack.
                CALVAVEX_Iap.Purchase(sku, () => {
                    string id = sku;

                    // The premium unlock grants no currency and sets a stored flag to 1 instead.
                    // Other SKUs receive the coin and gem amounts from the table, with zero
                    // amounts skipped.
                    if( id == "iap_id_premium_unlock") {
                        MGLocalStorage.setGlobalFloat("premiumUnlock", 1f );
                    } else {
                        int tCoins = ((IAP_Item)skuLabelsTable[id]).countCoins;
                        int tGems = ((IAP_Item)skuLabelsTable[id]).countGems;    

                        Debug.Log("\t#IAP: \"" + id + "\" confirmed");
                        Debug.Log("#\taddCoins = " + tCoins );
                        Debug.Log("#\taddGems = " + tGems );

                        if (tCoins > 0) {
                            GE_GameData.giveHeroCoins(tCoins);
                        }

                        if (tGems > 0) {
                            GE_GameData.giveGems(tGems);
                        }
                    }

                    CALVAVEX_Etc.ShowAlert("Purchase Successful", "We thank you for your business soldier. Good luck!", "Ok", null);
                    MGSoundManager.instance.playSoundObj(OTTTDAssets.sfx.sfx_uiCoins);
                    CALVAVEX_Tracking.Event("iAP", "Purchase", id);

                    // Saved after the grant, so the new balance or flag is stored before the
                    // display is refreshed.
                    MGLocalStorage.saveAll();

                    _spinner.destruct();                                        
                    _noInteractionTimer = 0.5f;
                    ResetZStack();
                    UpdateCurrency(GE_GameData.getNumHeroCoins(), GE_GameData.getNumGems());
                    Debug.Log("Purchase success");

                    },
                    () => {
                        // Log Dev Event
                        CALVAVEX_Tracking.Event("iAP", "Purchase", "fail", Mathf.RoundToInt( (float) (System.DateTime.Now - dateStartPurchase).TotalSeconds) );

                        Debug.Log("Purchase fail");
                        _spinner.destruct();
                        _noInteractionTimer = 0.5f;
                        ResetZStack();
                    }
                );

            }
        }
    }

    void ReoverPurchases( MGUIInteraction uiInteraction ) {
        if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
        }
    }

    /// <summary>
    /// Sets drag state from touch phases. A down resets the accumulated distance and speed, and
    /// both up and release-outside end the drag so that Update starts coasting.
    /// </summary>
    void SlideIap(MGUIInteraction uiInteraction) {
        if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.down) {
            _dragPending = true;
            _dragBuffer = 0f;
            _dragSpeed = 0f;
        }

        if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.up) {
            _dragPending = false;
        }

        if (uiInteraction.currentPhase == MGUIInteraction.interactionPhase.upOutside) {
            _dragPending = false;
        }
    }

    public override bool handleMoved(Vector3 tVec, Vector3 tPosition)
    {
        if (_dragPending) {
            // Only moves during an active drag count. Speed takes the latest x delta, which Update
            // turns into scrolling.
            _dragBuffer += Mathf.Abs(tVec.x);
            _dragSpeed = tVec.x;
        }
        return base.handleMoved(tVec, tPosition);
    }
    /// <summary>
    /// Each frame the speed is damped, by 0.75 while held and 0.9 after release, then subtracted
    /// from the scroll position, which is clamped. Releasing at 10 gives steps of 9, 8.1, 7.29 and
    /// so on, about 90 units of coasting in all. The damping is applied per frame and is not scaled
    /// by time.
    /// </summary>
    public override void Update() {
        base.Update();
        if (_noInteractionTimer > 0) {
            _noInteractionTimer -= MGTime.deltaTime;
        }   

        if (_dragPending) {

            _dragSpeed *= 0.75f;

        }
        else {
            _dragSpeed *= 0.90f;
        }

        _scrollPos -= _dragSpeed;

        if (_scrollPos < _minScrollAmount)
            _scrollPos = _minScrollAmount;

        if (_scrollPos > _maxScrollAmount)
            _scrollPos = _maxScrollAmount;

        // Assigning the position also sets the world y to 0, so y is restored to 25 right after.
        _cellContainer.transform.position = -Vector3.right * _scrollPos;
        _cellContainer.y = 25f;
    }
    #endregion

    #region UI Loading

    /// <summary>
    /// Shows a "CONNECTING" box with a black full-screen backdrop and a spinner, then starts
    /// polling for the store. Calling it again replaces the earlier box.
    /// </summary>
    void BuildUiLoading() {
                
        if (uiBoxLoading != null) {
            uiBoxLoading.destruct();
        }

        uiBoxLoading = createCustomObject<UIO_SlicedPanel>("confirmationBox");
        uiBoxLoading.initObject("gFrameWithTitle", "CONNECTING", 395f, 225f, OTTTDAssets.gcol_btnBlue, 0f, 0f, "font_OTTTD_heading");
        uiBoxLoading.centerTextHorizontally();

        uiBoxLoading.x = 0f;
        uiBoxLoading.y = 0f;
        uiBoxLoading.z = -300f;

        CreatePanelUnderlay(uiBoxLoading, OTTTDAssets.gcol_deepBlue, OTTTDAssets.gcol_btnBlue);

        var bg_col_bg = createSpriteNamed("gWhiteOut");
        MGMeshUtil.setMeshColorOnGameObject(bg_col_bg.gameObject, Color.black );
        // The backdrop scale grows with the device's ratio-adjusted width relative to 1024. Its
        // BoxCollider and the backdrop itself are parented to the box, so they go away with it.
        bg_col_bg.transform.localScale = Vector3.one * 80.5f * (MGDeviceData.ratioAdjustedBaseWidth() / 1024f);
        bg_col_bg.transform.parent = uiBoxLoading.transform;
        bg_col_bg.gameObject.AddComponent<BoxCollider>();

        // Create spinner after background image created so it's drawn over the background
        createSpinner();
        _spinner.transform.parent = uiBoxLoading.transform;                
        _spinner.lz = -100f;

        UI_Transition_Item.TemplatePanel(new GameObject[] { uiBoxLoading.gameObject } );
        UI_Transition_Item.TemplateTextSlide(uiBoxLoading.objTitle.transform );  
        UI_Transition_Item.Trigger( uiBoxLoading.gameObject, UI_Transition_Item.eTriggerType.intro);

        StartCoroutine(eCheckForAvailability(0f));
    }

    /// <summary>
    /// Waits half a second, adds it to timePassed and checks the store. If the store is available,
    /// the screen is torn down and rebuilt; otherwise the coroutine starts itself again with the
    /// new total. Since 0.5 adds exactly in float, checks run at 0.5, 1.0 … 6.0, twelve in all,
    /// before the not-available popup with Retry and Cancel appears.
    /// </summary>
    public IEnumerator eCheckForAvailability(float timePassed) {
        const float timeInterval = 0.5f;

        yield return new WaitForSeconds( timeInterval );

        timePassed += timeInterval;

        if (CALVAVEX_Iap.isAvailable()) {
            // The rebuild runs createScreenArrangement again, which now takes the available branch
            // and resets the connect timestamp.
            destructObjects();
            ResetZStack();
            createScreenArrangement();
        }
        else if (timePassed < 6f) {
            StartCoroutine(eCheckForAvailability(timePassed));
        }
        else {
            createConfirmationPopup("STORE NOT AVAILABLE", "Hello there, it appears you can't connect to our shop. Please try again later to buy some goods.", "RETRY", OnClickTimedOut_Retry, "CANCEL", OnClickTimedOut_Back, false, false );

            // Log Event only for issue entering store
            CALVAVEX_Tracking.Event("iAP", "Connect", "Issue", Mathf.RoundToInt( (float) (System.DateTime.Now - trackingDateStartConnecting).TotalSeconds));

        }
    }

    void OnClickTimedOut_Back(int returnVal ) {
        goBackHandler();
    }

    /// <summary>
    /// Retry shows a new loading box and restarts polling from zero, but leaves the connect
    /// timestamp unchanged.
    /// </summary>
    void OnClickTimedOut_Retry(int returnVal) {
        BuildUiLoading();
    }

    /// <summary>
    /// Keeps at most one spinner: any earlier one is destroyed before a new one is made and set
    /// spinning.
    /// </summary>
    void createSpinner() {
        if (_spinner != null) {
            _spinner.destruct();
        }

        _spinner = createSpriteNamed("gIapSpinner");
        _spinner.transform.parent = this.transform;
        _spinner.y = 0f;

        _spinner.gameObject.AddComponent<CmpUiFxSpin>();
    }
    #endregion
}
