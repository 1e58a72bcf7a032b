/*
 * Button object that holds a public GE_HeroDataFile reference, heroData.
 */
using UnityEngine;

public class UIO_HeroRecruitBtn : MGBaseObject {
	public	GE_HeroDataFile		heroData;

	// ============= INIT ====================
	public UIO_HeroRecruitBtn() {
	}

}
