/// <summary>
/// Passive skill subclasses that need per-update work set hasOnGoingEffect inside
/// applyInitialEffect.
/// </summary>
public class GE_BasePassiveSkill : GE_HeroSkill
{
    public bool hasOnGoingEffect; //determines if the skill triggers on ongoing effects
	
    public virtual void applyInitialEffect(GE_BaseHero inHero){}
    public virtual void applyOngoingEffect(GE_BaseHero inHero){}
}
