/*
 * Hovering crab enemy. Each update eases its waypoint offset's x and z toward sine waves of
 * amplitude 50, using random starting phases at the same rate, so it loops around its path. Its
 * inner model bobs 20 units around a height of 220.
 */
using UnityEngine;

public class GE_Helicrab : GE_BaseEnemy
{
	private float _oxSin;
	
	private float _ozSin;
	
	public GameObject innerTransform;
	
	private float _bobSin;

	public override void init()
	{
		base.init();
		_oxSin = Random.value * ((float)Mathf.PI * 2f);
		_ozSin = Random.value * ((float)Mathf.PI * 2f);
		_healthBarOffset = new Vector3(0f, 140f, -90f);
	}

	protected override void setAttackDisplay(bool rewind)
	{
		base.setAttackDisplay(rewind);
	}

	protected override void setMovementDisplay()
	{
		base.setMovementDisplay();
	}

	public override void Update()
	{
		base.Update();
		_ozSin += MGTime.deltaTime * 2f;
		_oxSin += MGTime.deltaTime * 2f;
		_wpOffset.x += (Mathf.Sin(_oxSin) * 50f - _wpOffset.x) * MGTime.deltaTime * 3f;
		_wpOffset.z += (Mathf.Sin(_ozSin) * 50f - _wpOffset.z) * MGTime.deltaTime * 3f;
		_bobSin += 0.04f * MGTime.deltaP;
		innerTransform.transform.localPosition = new Vector3(0f, 220f + Mathf.Sin(_bobSin) * 20f, 0f);
	}
}
