/// <summary>
/// Healer variant of the cod. Its total targets are the unit manager's enemy list. Once a second it
/// picks the nearest unit in the nearby-target list with health below 1 and within 500 units
/// (squared 250000). Every update it forces that unit as the aggression target and interrupts
/// movement progression, until a later scan finds none.
/// </summary>
public class GE_DrCod : GE_DeathCod
{
	private float _switchTimer;
	
	private GE_BaseUnit _closestInjuredAlly;

	protected override void updateTotalTargets()
	{
		_totalTargetUnitsArray = GE_SubSys_UnitManager.instance.getEnemies();
	}

	public override void init()
	{
		base.init();
	}

	public override void Update()
	{
		base.Update();
		_switchTimer += MGTime.deltaTime;
		if (_switchTimer > 1f)
		{
			_switchTimer = 0f;
			_closestInjuredAlly = null;
			float num = float.MaxValue;
			for (int i = 0; i < _nearbyTargetUnitsArray.Count; i++)
			{
				if (_nearbyTargetUnitsArray[i] != null && _nearbyTargetUnitsArray[i].getHealthP() < 1f)
				{
					float sqrMagnitude = (_nearbyTargetUnitsArray[i].transform.position - base.transform.position).sqrMagnitude;
					if (sqrMagnitude < 250000f && sqrMagnitude < num)
					{
						_closestInjuredAlly = _nearbyTargetUnitsArray[i];
						num = sqrMagnitude;
					}
				}
			}
		}
		if (_closestInjuredAlly != null)
		{
			_aggressionTarget = _closestInjuredAlly;
			movementProgressionInterupt();
		}
	}
}
