/*
 * A skill tree node that holds its skill, its grid column and row, a lock flag, its normal and
 * selected frames, and links to a parent and child node. Its width and height come from the normal
 * frame.
 */
using UnityEngine;
													
public class UIO_SkillTreeNode : MGBaseObject
{	
	//////////////// ****** PUBLIC VARS ****** ////////////////

    public GE_HeroSkill skill;
    public int column;
    public int row;
    public bool isLocked;

    public MGBaseObject nodeFrame;
    public MGBaseObject nodeFrameSelected;
    

    /// <summary>
    /// Links to neighbouring nodes in the tree.
    /// </summary>
    public UIO_SkillTreeNode parentNode;
    public UIO_SkillTreeNode childNode;


	//////// ****** UNITY CALLBACKS ****** /////////////////////

	public UIO_SkillTreeNode() : base()
	{
	}

	public override void init()
	{
		base.init();
	}

    /// <summary>
    /// Falls back to 1 rather than 0 before nodeFrame is assigned, so size-based layout still gets
    /// a non-zero value.
    /// </summary>
    public override float w
    {
        get
        {
            if (nodeFrame != null)
            {
                return nodeFrame.w;
            }

            return 1.0f;
        }
    }
    /// <summary>
    /// Follows the same rule as w: the frame's height, or 1 when there is no frame.
    /// </summary>
    public override float h
    {
        get
        {
            if (nodeFrame != null)
            {
                return nodeFrame.h;
            }

            return 1.0f;
        }

    }

    public override void Update()
	{
		base.Update();
	}



}
