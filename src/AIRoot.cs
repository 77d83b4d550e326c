/*
 * Init builds the behaviour tree, whose root selector tries Action_MoveToWorld first and falls
 * back to Action_Patrol.
 */
using UnityEngine;
using Lit.BT;

public class AIRoot : BTTree
{

	// Use this for initialization
	public override void Init()
	{
        base.Init();
        BuildTree();
	}

    private void BuildTree()
    {
        _root = new BTSelector();

        //移动到游戏地图的指定地点（传送门、或者是刷新点）
        _root.AddChild(new Action_MoveToWorld(gameObject));

        //漫游
        _root.AddChild(new Action_Patrol(gameObject));




    }
}
