/*
 * A hero slot widget that only holds its portrait sprite object and references to a hero and that
 * hero's data file, adding no behaviour to its base object.
 */
using UnityEngine;
													
public class UIO_EquippedHeroSlot : MGBaseObject
{

	///////////////// ****** GEOMETRY ****** //////////////////*



	public MGBaseObject portraitSprite;

	//////// ****** SYSTEM FUNCTIONS ****** /////////////////////

	public UIO_EquippedHeroSlot() : base()
	{
	}


    public GE_HeroDataFile heroData;
    public GE_BaseHero hero;



}
