/*
 * Computes screen metrics once from Screen.dpi and the resolution: a UI scale from the physical
 * diagonal, an HD flag, a delta scale relative to 72 dpi, and widths adjusted against a 4:3,
 * 1024-wide base. Call init before reading the accessors, or they return their field defaults.
 */
using UnityEngine;

public class MGDeviceData
{
	private static float _uiScale = 1;
	private static float _spriteScale = 1;
	private static float _deltaScale = 1;
	private static float _dpi = 72;
	private static float _inputMultiplier = 1;
	
	private static float _physicalSize;
	private static bool _isHD;
	
	private static float _ratioAdjustedBaseWidth;
	private static float _ratioAdjustedHalfWidth;
	
	private static float _ratioMultier;
	
		
	
	/// <summary>
	/// Example: 640×1136 at 326 dpi is a 4.0 inch diagonal, so uiScale is 1.0, and it is not halved
	/// because 326 &gt; 252 marks HD; deltaScale is 72/326 ≈ 0.22. The 1.5 clamp comes before
	/// halving, so a non-HD screen tops out at 0.75. A dpi of 0 falls back to 72.
	/// </summary>
	public static void init(){
		
		_dpi = Screen.dpi == 0 ? 72 : Screen.dpi;
		
		if(_dpi > 252){
			_isHD = true;
		}
		
		float inchesX = Screen.width / _dpi;
		float inchesY = Screen.height / _dpi;
		
		// Physical Size in inches
		_physicalSize = Mathf.Sqrt( Mathf.Pow(inchesX, 2) + Mathf.Pow(inchesY, 2) );
		
		// Default size is designed for 4 inches
		_uiScale = _physicalSize / 4f;
		if(_uiScale > 1.5f){
			_uiScale = 1.5f;
		}
		
		// The multiplier is 1 for a 4:3 landscape screen such as 1024×768; 640×1136 gives 0.4225,
		// a base width of about 433.
		_ratioAdjustedBaseWidth = (.75f / ((float)Screen.height / (float)Screen.width)) * 1024f;
		_ratioAdjustedHalfWidth = _ratioAdjustedBaseWidth * .5f;
		_ratioMultier = 0.75f / ((float)Screen.height / (float)Screen.width);
		
		if(!_isHD){
			_uiScale *= 0.5F;
		}
		
		if(_dpi > 72){
			_deltaScale  = 72f/_dpi;
		}
	}
	
	// ACCESSORS -----------------------------------------------------------------------------------
	public static float inputMultiplier { get { return _inputMultiplier; } }
	public static float dpi { get { return MGDeviceData._dpi; } }
	public static float deltaScale { get { return _deltaScale; } }
	public static float uiScale{ get { return _uiScale; } }
	public static float spriteScale { get { return _spriteScale; } }
	public static bool isHD{ get { return MGDeviceData._isHD; } }
	public static float ratioAdjustedBaseWidth(){ return _ratioAdjustedBaseWidth; }
	public static float ratioAdjustedHalfWidth(){ return _ratioAdjustedHalfWidth; }
	public static float ratioMultier(){ return _ratioMultier; }
	
	public static float ratioSurplusP(){ return _ratioMultier-1f; }
	
}
