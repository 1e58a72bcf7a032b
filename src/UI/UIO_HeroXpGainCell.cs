/*
 * Builds one hero's row in an XP-gain display and animates its XP bar. initGridCell creates a
 * titled panel with the class portrait and a class and level label, then adds a red KIA label for
 * a dead hero or an orange fill over a dark track for a living one. It also computes where the
 * fill starts and ends as fractions of the current level's XP span. Update grows the fill from the
 * start to the end fraction after a delay. If the fill reaches full while the hero's stored level
 * is above the displayed one, Update shows LEVEL UP and schedules ResetXpBar, which advances the
 * displayed level and restarts the fill from empty.
 */
using System;
using UnityEngine;

public class UIO_HeroXpGainCell : MGBaseObject
{
    public enum ENUM_GridCellType {
        grid3x3,
        grid2x3
    }
	
	// Animation
	// XP values normalised
    private float _xpPreNormalised;
    /// <summary>
    /// End fraction of the fill animation; the start fraction is _xpPreNormalised, and both are
    /// fractions of the XP span between the displayed level and the next.
    /// </summary>
    private float _xpPostNormalised;
    
    /// <summary>
    /// True when the unclamped end fraction went past 1, meaning the gain crosses into another
    /// level.
    /// </summary>
    private bool _levelledUp;
    /// <summary>
    /// Level whose XP span the bar shows; it starts at the hero's level and ResetXpBar never moves
    /// it past heroData.HeroLevel.
    /// </summary>
    private int _level = 0;
    
    /// <summary>
    /// Multiplier on elapsed time for both timers; ResetXpBar adds 0.5 each time, so later fills
    /// run at 1.0, 1.5, 2.0 and so on.
    /// </summary>
    private float _barSpeed = 1.0f;
    /// <summary>
    /// Scaled seconds to wait before the fill moves; the fill then takes _barDuration scaled
    /// seconds to reach its end fraction.
    /// </summary>
    private float _barDelay = 0.5f;
    private float _barDuration = 1.0f;
    
	// UI elements
	private UIO_SlicedPanel _title;
	private MGBaseObject _portrait;
	private MGSpriteString _heroClass;
	
	private MGBaseObject _gainBarUnder;
    private MGBaseObject _gainBarPost;
    
    private MGSpriteString _levelUpLabel;
    
    private UIO_NotificationCircle _skillNotification;
    
    private Color _textColor;
    
    private bool _levelUpDisplayed = false;
    
    public GE_HeroDataFile heroData;
    public int heroIndex;
    
    /// <summary>
    /// Scaled time since the current fill animation began; ResetXpBar sets it back to 0 so the
    /// delay plays again.
    /// </summary>
    private float xpBarTimer;
    private float xpSoundTimer;
    
    /// <summary>
    /// Static, so it is shared by all cells; once any cell plays the level-up sound, no cell plays
    /// it again until some cell in its delay phase clears it.
    /// </summary>
    private static MGSoundObj _levelUpSound;

    public override void init()
    {
        base.init();
    }
    
    /// <summary>
    /// Width and height read the backing fields straight back; initGridCell sets the size from the
    /// title panel.
    /// </summary>
    public override float w
    {
        get {return _w;}
    }
    
    public override float h
    {
        get {return _h;}
    }
    
    /// <summary>
    /// Creates every child object of the cell; with null hero data nothing is created and Update
    /// returns at once because the fill stays null.
    /// </summary>
    public void initGridCell(GE_HeroDataFile inHeroData, Color inColor, float inWidth, int xpGained)
    {
        _textColor = inColor;
        
        heroData = inHeroData;
        
        if(heroData != null)
        {
            // A dead hero gains nothing, so the start and end fractions come out equal.
            if(inHeroData.IsDead) xpGained = 0;
            
            // Portrait
            _portrait = null;
            
            // Chooses the portrait sprite by hero class; the panel sizing below reads the
            // portrait's size.
            switch(inHeroData.heroClass)
            {
            case GE_HeroDataFile.ENUM_HeroClass.assault:
                _portrait = _uiScreen.createSpriteNamed("gHeroCellPortraitAssault");
                break;
            case GE_HeroDataFile.ENUM_HeroClass.bombardier:
                _portrait = _uiScreen.createSpriteNamed("gHeroCellPortraitBombardier");
                break;
            case GE_HeroDataFile.ENUM_HeroClass.engineer:
                _portrait = _uiScreen.createSpriteNamed("gHeroCellPortraitEngineer");
                break;
            case GE_HeroDataFile.ENUM_HeroClass.recon:
                _portrait = _uiScreen.createSpriteNamed("gHeroCellPortraitRecon");
                break;
            case GE_HeroDataFile.ENUM_HeroClass.rocketeer:
                _portrait = _uiScreen.createSpriteNamed("gHeroCellPortraitRocketeer");
                break;
            case GE_HeroDataFile.ENUM_HeroClass.saboteur:
                _portrait = _uiScreen.createSpriteNamed("gHeroCellPortraitSaboteur");
                break;
            case GE_HeroDataFile.ENUM_HeroClass.scientist:
                _portrait = _uiScreen.createSpriteNamed("gHeroCellPortraitScientist");
                break;
            default:
                Debug.Log("#### ERROR: bad hero class type");
                break;
            }
            
            _title = _uiScreen.createCustomObject<UIO_SlicedPanel>("XpGainPanel");
            // The panel is made 4 units taller than the portrait so the portrait fits inside it.
            _title.initObject("gFrameWithThinTitle", inHeroData.heroName.ToUpper(), inWidth, _portrait.h + 4.0f, _textColor, _portrait.w, 0, string.Empty);
            _title.transform.parent = transform;
            _title.LPZ();
            
            w = _title.w;
            h = _title.h;
            
            _portrait.transform.parent = _title.transform;
            // Places the portrait just inside the panel's left border, vertically centred on the
            // panel.
            _portrait.x = _title.lBorderLeft + _portrait.w2 + 2;
            _portrait.ly = 0;
            
            // Class
            _heroClass = _uiScreen.createCustomObject<MGSpriteString>("heroClass");
            _heroClass.transform.parent = transform;
            _heroClass.alignment = MGSpriteString.stringAlignment.left;
            _heroClass.vertAlignment = MGSpriteString.stringVerticalAlignment.center;
            _heroClass.setString(inHeroData.heroClass.ToString().ToUpper() + "\nLVL " + inHeroData.HeroLevel, "font_OTTTD_body", _textColor);
            _heroClass.transform.localPosition = Vector3.zero;
            // The class and level text starts 15 units to the right of the portrait.
            _heroClass.lx = _portrait.lBorderRight + 15;
            _heroClass.ly = -14;
            
            _level = heroData.HeroLevel;
            
            // From level 99 up, both fractions are held just under 1, so the fill never counts as
            // full and no level-up or gain tick can start.
            if(_level >= 99)
            {
                _xpPreNormalised = 0.99999f;
                _xpPostNormalised = 0.99999f;
                
                _levelledUp = false;
                
                AchievementManager.AchievementCheckHeroLevel(_level);
            }
            else
            {
                // Fractions are measured within the span from getXpFromLevel(level - 1) to
                // getXpFromLevel(level); with low 100, high 200, xp 150 and a gain of 80, the
                // start is 0.5 and the end is 1.3, so the cell levels up and the end is clamped to
                // 1.
                float levelLow = heroData.getXpFromLevel(_level - 1);
                float levelHigh = heroData.getXpFromLevel(_level);
                
                _xpPreNormalised = (heroData.xp - levelLow) / (levelHigh - levelLow);
                
                _xpPostNormalised = ((heroData.xp + xpGained) - levelLow) / (levelHigh - levelLow);
                
                _levelledUp = _xpPostNormalised > 1;
                
                Debug.Log(heroData.heroName + " xp gained: " + _xpPreNormalised + " " + _xpPostNormalised);
                
                if(_levelledUp) _xpPostNormalised = 1;
            }
            
            // A dead hero gets a tinted portrait and a right-aligned KIA label instead of a bar,
            // so _gainBarPost stays null and Update does nothing.
            if(inHeroData.IsDead)
            {
                MGMeshUtil.setMeshColorOnGameObject(_portrait.gameObject, OTTTDAssets.gcol_healthRed);
                
                MGSpriteString mgss = _uiScreen.createCustomObject<MGSpriteString>("xpLebel");
                mgss.transform.parent = _title.transform;
                mgss.alignment = MGSpriteString.stringAlignment.right;
                mgss.setString("KIA", "font_OTTTD_heading", OTTTDAssets.gcol_healthRed);
                mgss.lx = _title.borderRight - mgss.w - 10;
                mgss.ly = -14;
            }
            else
            {
                // The dark track's colour depends on whether the text colour is the button blue:
                // deep blue when it is, deep red otherwise.
                _gainBarUnder = _uiScreen.createSpriteNamed("gRectangularBtnA");
                _gainBarUnder.transform.parent = _title.transform;
                _gainBarUnder.x = _title.borderRight - _gainBarUnder.w2 - 10;
                _gainBarUnder.ly = -14;
                MGMeshUtil.setMeshColorOnGameObject(_gainBarUnder.gameObject, (inColor == OTTTDAssets.gcol_btnBlue) ? OTTTDAssets.gcol_deepBlue : OTTTDAssets.gcol_deepRed);
                
                _gainBarPost = _uiScreen.createSpriteNamed("gRectangularBtnA");
                _gainBarPost.transform.parent = _title.transform;
                // The fill starts at the start fraction, scaled in x only, and is then moved so
                // its left edge sits on the track's left border.
                _gainBarPost.transform.localScale = new Vector3(_xpPreNormalised, 1, 1);
                _gainBarPost.lx = _gainBarUnder.lBorderLeft + _gainBarPost.w2;
                _gainBarPost.ly = _gainBarUnder.ly;
                MGMeshUtil.setMeshColorOnGameObject(_gainBarPost.gameObject, OTTTDAssets.gcol_btnOrange);
                
                // The label starts as XP, centred over the track; Update replaces the text with
                // LEVEL UP.
                _levelUpLabel = _uiScreen.createCustomObject<MGSpriteString>("levelUp");
                _levelUpLabel.transform.parent = _title.transform;
                _levelUpLabel.alignment = MGSpriteString.stringAlignment.center;
                _levelUpLabel.setString("XP", "font_OTTTD_heading", Color.white);
                _levelUpLabel.lx = _gainBarUnder.lx;
                _levelUpLabel.ly = _gainBarUnder.ly;
            }
            
            // The badge on the portrait shows the hero's current count of unspent skill points.
            _skillNotification = _uiScreen.setNotificationOnObject(_portrait, heroData.getNumUnspentSkillPoints(), false, true);
        }
    }

    public override void Update()
    {
        if(_gainBarPost == null) return;
        // The animation runs until the timer passes delay plus duration; after that the fill stays
        // where it ended.
        if(xpBarTimer < _barDelay + _barDuration)
        {
            xpBarTimer += MGTime.deltaTime * _barSpeed;

            if( xpBarTimer > _barDelay ) {
                {
                    xpSoundTimer -= MGTime.deltaTime * _barSpeed;
                    // A gain tick plays every 0.125 scaled seconds while the fill moves, and only
                    // when there is a gain to show.
                    if( xpSoundTimer <= 0 && _xpPreNormalised != _xpPostNormalised )
                    {
                        MGSoundManager.instance.playSoundObj(OTTTDAssets.sfx.sfx_gainXp);
                        xpSoundTimer += 0.125f;
                    }
                }
                // With speed 1, delay 0.5 and duration 1, the fill moves between t 0.5 and t 1.5;
                // at t 1.0 its scale is start plus half the gap.
                _gainBarPost.transform.localScale = new Vector3(_xpPreNormalised + (_xpPostNormalised - _xpPreNormalised) * ((xpBarTimer - _barDelay) / _barDuration), 1, 1);
                _gainBarPost.lx = _gainBarUnder.lBorderLeft + _gainBarPost.w2;

                if(!_levelUpDisplayed) {
                    if(_gainBarPost.transform.localScale.x >= 1) {
                        {
                            // The level-up path runs only when the hero's stored level is above
                            // the displayed level; otherwise the frame returns here.
                            if(_level +1 > heroData.HeroLevel) { return; }
                            _gainBarPost.transform.localScale = Vector3.one;

                            if(_levelUpSound == null) 
                            {
                                _levelUpSound = MGSoundManager.instance.playSoundObj(OTTTDAssets.sfx.sfx_levelUp);
                            }

                            _levelUpLabel.setString("LEVEL UP", "font_OTTTD_heading", Color.white);

                            // Invoke looks the method up by its name string, so renaming
                            // ResetXpBar silently stops the chained level-up.
                            Invoke("ResetXpBar", 0.5f);

                            // The skill count and the level text show next-level values before
                            // ResetXpBar increments _level.
                            _skillNotification.SetValue(heroData.getNumUnspentSkillPointsByLevel(_level + 1));

                            _heroClass.setString(heroData.heroClass.ToString().ToUpper() + "\nLVL " + (_level + 1), "font_OTTTD_body", _textColor);
                            UI_Transition_Item.TemplateTextSlide(_levelUpLabel.transform);
                            UI_Transition_Item.Trigger(_levelUpLabel.gameObject, UI_Transition_Item.eTriggerType.intro);
                        }
                    }
                }
            }
            else
            {
                // During the delay phase the shared sound handle is cleared, so a later fill can
                // play the level-up sound again.
                _levelUpSound = null;
            }
        }
        
        base.Update();
    }

    /// <summary>
    /// Moves the display to the next level and restarts the fill from empty at a higher speed.
    /// </summary>
    public void ResetXpBar()
    {
        _barSpeed += 0.5f;

        _level++;
        
        if(_level > heroData.HeroLevel) _level = heroData.HeroLevel;
        
        if(_level >= 99)
        {
            _xpPreNormalised = 0.99999f;
            _xpPostNormalised = 0.99999f;
        }
        else
        {
            float levelLow = heroData.getXpFromLevel(_level - 1);
            float levelHigh = heroData.getXpFromLevel(_level);
            
            _xpPreNormalised = 0;
            // The end fraction uses the hero's whole XP within the new span; with low 200, high
            // 350 and xp 280 it is about 0.53.
            _xpPostNormalised = (heroData.xp - levelLow) / (levelHigh - levelLow);
        }
        // Resetting the timer replays the delay phase, and that delay phase also clears
        // _levelUpSound.
        xpBarTimer = 0;
        
        // If the XP still passes this level, the end fraction is clamped to 1 and Update chains
        // another level-up.
        _levelledUp = _xpPostNormalised > 1;
        
        if(_levelledUp) _xpPostNormalised = 1;
        
        // The achievement check runs for each level the display steps through.
        AchievementManager.AchievementCheckHeroLevel(_level);
    }
}
