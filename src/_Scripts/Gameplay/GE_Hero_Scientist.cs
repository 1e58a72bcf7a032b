/*
 * Scientist hero with a timed bad-potion transformation. badPotionTransform starts the timer and
 * spawns three tentacles at the head. Update grows them through _tScaleY while the timer runs and
 * keeps shrinking the head. After expiry it shrinks the tentacles and destroys them once tiny,
 * then the head regrows to full size. init must run first, since it creates _transformationParts.
 */
using System.Collections.Generic;
using UnityEngine;

public class GE_Hero_Scientist : GE_BaseHero
{
	public GameObject head;
	
	private bool _isTransformed;
	private bool _transforming;
	private float _badPotionTimer;
	private List<MGBaseObject> _transformationParts;
	private float _tScaleY;

	public GE_Hero_Scientist()
	{
		
	}
	
	public override void init()
	{
		base.init();	
		
		repairSpeed = .002f;
		
		initVoiceArrays("scientist");
		
		_transformationParts = new List<MGBaseObject>();
	}
	
	public void badPotionTransform(int inRank, float duration)
	{	
		_badPotionTimer = duration;
			
		_isTransformed = true;
		_transforming = true;
		
		for(int i = 0; i < 3; i++)
		{
			GE_ScientistTentacle st = GE_GameMap.instance.createTypedObjectFromPrefab<GE_ScientistTentacle>( OTTTDAssets.instance.misc_scientistTentacle );
			st.transform.position = head.transform.position;
			_transformationParts.Add(st);
			// Spawned flat; Update overwrites every part's scale from _tScaleY each frame.
			st.transform.localScale = new Vector3(1,0,1);
			st.transform.parent = head.transform.parent.parent;
		}
	}
	
	public override void triggerUsePowerSound(GE_BaseActiveAbility inAbility)
	{
		if(inAbility.skillName == "clone") MGSoundManager.instance.playSoundByName("clone_on");
	}
	
	public override void Update()
	{
		for(int i = 0; i < _transformationParts.Count; i ++)
		{
			_transformationParts[i].transform.localScale = new Vector3(.115f, _tScaleY*.115f, .115f);
		}
		
		if(_transforming)
		{
		    if(_isTransformed)
		    {
		        _badPotionTimer-=MGTime.deltaTime;
		        if(_badPotionTimer < 0)
		        {
		            // Decays 5% per frame; from 1 it drops below 0.01 after about 90 frames, which
		            // destroys the tentacles and ends the transformed state.
		            _tScaleY *= .95f;
		            
		            if(_tScaleY < .01f){
		                for(int i = 0; i < _transformationParts.Count; i ++)
		                {
		                    _transformationParts[i].destruct();
		                }
		                _isTransformed = false;
		                _transformationParts.Clear();
		            }	
		        }else _tScaleY += (1 - _tScaleY)*.05f;
		    
		        head.transform.localScale *= .9f;
            }else
            {
                // Head eases back toward unit scale by 10% of the remaining gap per frame, and the
                // effect ends once x reaches 1.
                head.transform.localScale += (Vector3.one  - head.transform.localScale)*.1f;
			    if(head.transform.localScale.x >= 1)
			    {
				    head.transform.localScale = Vector3.one;
				    _transforming = false;
			    }
            }
		}
	
		base.Update();
	}
}
