/*
 * Prepares the next level: Enter chooses between reusing the active block and selecting a new one,
 * Update waits for the previous block or home screen to finish transitioning out and then calls
 * BlocksCreator.Create once, and Transition moves to GamePlayState when the active block is not
 * transitioning in and isCreatedAllCompleted, which nothing in this class sets, is true.
 */
using System.Collections.Generic;
using UnityEngine;

public class GameLevelBeginState : GameBaseState
{
    /// <summary>
    /// isCreatedFinishCompleted is a one-shot trigger, set together with isCreatedStartCompleted
    /// and cleared as Create runs, so Create is called only once per level.
    /// </summary>
    private bool isCreatedStartCompleted, isCreatedFinishCompleted;
    public bool isCreatedAllCompleted;
	private bool reuseBlock;
    private LevelBlock newBlock;
	
	public GameLevelBeginState(GameLogic pLogic) 
        : base(pLogic)
	{ }

	public override void Enter()
	{
		base.Enter();
		// Clearing replay here means a later GameBootState shows the home screen again.
		GameSettings.Instance.GameReplay = false;

        HelperUtil.UpdateAdIndex();

        if (PlayerPrefs.GetInt("MASTERMODE", 0) == 0) {

        } else {
            MasterIndexUtil.SetIndex(logic.rocketHits);
        }

		// A continue keeps the current block, and clearing the flag limits the reuse to this one
		// level.
		if(logic.purchaseContinueGame) {
			logic.purchaseContinueGame = false;
			reuseBlock = true;
		}
		else if(GameSettings.Instance.IsDebugMode && logic.blockActive != null) {
            reuseBlock = true;
        }
        else {
            newBlock = SelectLevelBlock();
        }
    }

	public override void Update() 
	{
		base.Update();

		if (!isCreatedStartCompleted) {
            if (reuseBlock)
            {
                // When reusing, waits for the current block to stop transitioning out; otherwise
                // waits on the home screen and only then installs the new block.
                if (!logic.blockActive.outTransition) {
                    isCreatedStartCompleted = true;
                    isCreatedFinishCompleted = true;
                }
            }
            else if (!logic.screenHome.OutTransition()) {
                isCreatedStartCompleted = true;
                isCreatedFinishCompleted = true;
                logic.blockActive = newBlock;
            }
		}

        if (isCreatedFinishCompleted) {
            isCreatedFinishCompleted = false;
			BlocksCreator creator = Object.FindObjectOfType(typeof(BlocksCreator)) as BlocksCreator;
			creator.Create();
        }
	}

	public override IState Transition()
	{
		if (logic.blockActive && !logic.blockActive.inTransition && isCreatedAllCompleted) {
			return new GamePlayState(logic);
		}
		else {
			return base.Transition();
		}
	}
	
	/// <summary>
	/// Collects blocks whose levelMin to levelMax range contains rocketHits, or in debug with
	/// rocketDebugLevel above 0 the block whose nameNumber matches, and picks one at random that
	/// differs from the active block. Example: rocketHits 5 with blocks spanning 1-5 and 5-9 gives
	/// two candidates.
	/// </summary>
	public LevelBlock SelectLevelBlock()
	{
        bool loop = true;
        int loops = 0;

        while (loop) {
            List<LevelBlock> validBlocks = new List<LevelBlock>();
            foreach (LevelBlock block in logic.blockList) {
                if (GameSettings.Instance.IsDebugMode && logic.rocketDebugLevel > 0){
                    if (block.nameNumber() == logic.rocketDebugLevel)
                        validBlocks.Add(block);
                }
                else if (logic.rocketHits >= block.levelMin && logic.rocketHits <= block.levelMax)
                    validBlocks.Add(block);
            }

            // With no candidates Random.Range returns 0 and the list lookup throws.
            int index = Random.Range(0, validBlocks.Count);
            LevelBlock valid = validBlocks[index];
            if (valid != logic.blockActive)
                return valid;

            loops++;

            // After three picks that all equal the active block it keeps that block and sets
            // reuseBlock, so Update waits on the block rather than the home screen.
            if (loops > 2) {
                loop = false;
                Debug.Log("Could not find level:: rocketHits: " + logic.rocketHits + " - valids: " + validBlocks.Count);
                reuseBlock = true;
                return logic.blockActive;
            }
        }
		return null;
	}
}
