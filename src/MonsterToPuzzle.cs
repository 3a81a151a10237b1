/*
 * Drives a monster sprite that applies one effect to one puzzle cell. Each frame while move is
 * set, it grows toward a scale of 1.5. Once it is full size and the puzzle's triggerAnim reads
 * "idle", it stops, fires the Animator "ending" trigger, and then, depending on stats, sets a
 * block status, destroys the block or heals it at target2Change. endingAnimation returns it to a
 * fixed spot at half scale and full opacity, fires "starting" and sets endAnim to true.
 */
using Common;
using System;
using UnityEngine;

public class MonsterToPuzzle : MonoBehaviour
{

    public Vector3 targetMove;
    /// <summary>
    /// Setting move to true starts the grow step. It is cleared when the effect fires, so each
    /// activation applies its effect once.
    /// </summary>
    public bool move;
    public bool endAnim = true;
    /// <summary>
    /// Cell coordinates: x is the column and y the row, truncated to int when used.
    /// </summary>
    public Vector2 target2Change;
    public int stats;

	void Start () {
	
	}
	
	void Update () {
        smallToBig();
	}

    void smallToBig()
    {
        if (move)
        {
            Vector3 scale = this.transform.localScale;
            // The scale grows by 1 per frame, not per second, so from endingAnimation's 0.5 it
            // hits the 1.5 cap on the first moving frame.
            scale.x = Mathf.Min(scale.x + 1f, 1.5f);
            scale.y = Mathf.Min(scale.y + 1f, 1.5f);
            transform.localScale = scale;
            String trigger = App.GetInstance().puzzle.triggerAnim;

            // If the puzzle is not idle, the sprite waits at full size and tries again every
            // frame.
            if (this.transform.localScale.x >= 1.5f && trigger == "idle")
            {
                move = false;
                this.GetComponent<Animator>().SetTrigger("ending");
                // Codes 5–8, 17–20 and 21–24 collapse onto 1–4 in order, so 17 acts like 1 and 24
                // like 4.
                if (stats == 5 || stats == 17 || stats == 21)
                {
                    stats = 1;
                }

                if (stats == 6 || stats == 18 || stats == 22)
                {
                    stats = 2;
                }

                if (stats == 7 || stats == 19 || stats == 23)
                {
                    stats = 3;
                }

                if (stats == 8 || stats == 20 || stats == 24)
                {
                    stats = 4;
                }

                //check target posssition and if it's destroyed then 
                if (stats > 0 && stats < 4 || stats == 26)
                {
                    // Only codes 1, 2, 3 and 26 reach this branch. Operator precedence groups the
                    // test as (stats > 0 && stats < 4) || stats == 26.
                    int col = (int)target2Change.x;
                    int row = (int)target2Change.y;
                    // The lookup depends on the button being named block_col_row, for example
                    // block_2_5, and carrying a PuzzleBtn.
                    GameObject tempBtn = GameObject.Find("block_" + col + "_" + row);
                    int statBlock = tempBtn.GetComponent<PuzzleBtn>().statusBlock;
                    int cId = App.GetInstance().puzzle.arrayGame[col, row];
                    // The status is skipped if the button is FROZEN or the cell id is GEM,
                    // PUMPKIN, ITEM, 18 or 19.
                    if (statBlock != MainBoard.FROZEN && cId != MainBoard.GEM && cId != 18 && cId != MainBoard.PUMPKIN && cId != MainBoard.ITEM && cId != 19)
                    {
                        App.GetInstance().puzzle.CreateBlockStatus((int)target2Change.x, (int)target2Change.y, stats);
                    }
                }
                else if (stats == 4)  //destroy
                {
                    // Code 4, including codes mapped to it above, destroys the target block.
                    App.GetInstance().puzzle.DestroyedBlock((int)target2Change.x, (int)target2Change.y);
                }
                else if (stats == 9) //healing
                {
                    // Code 9 heals the block; any other code only fires the ending trigger.
                    App.GetInstance().puzzle.HealBlock((int)target2Change.x, (int)target2Change.y);
                }
            }
        }
    }

    void moveUsingLerp()
    {
        float distance = Vector3.Distance(this.transform.position, this.targetMove);
        if (this.move)
        {
            String trigger = App.GetInstance().puzzle.triggerAnim;
            if (distance < 0.05 && trigger == "idle")
            {
                move = false;
                this.GetComponent<Animator>().SetTrigger("ending");


                //check target posssition and if it's destroyed then 
                if (stats > 0 && stats < 4 || stats == 26)
                {
                    int col = (int)target2Change.x;
                    int row = (int)target2Change.y;
                    GameObject tempBtn = GameObject.Find("block_" + col + "_" + row);
                    int statBlock = tempBtn.GetComponent<PuzzleBtn>().statusBlock;

                    if (statBlock != MainBoard.FROZEN)
                    {
                        App.GetInstance().puzzle.CreateBlockStatus((int)target2Change.x, (int)target2Change.y, stats);
                    }

                }
                else if (stats == 4)  //destroy
                {
                    App.GetInstance().puzzle.DestroyedBlock((int)target2Change.x, (int)target2Change.y);
                }
                else if (stats == 9) //healing
                {
                    App.GetInstance().puzzle.HealBlock((int)target2Change.x, (int)target2Change.y);
                }

            }
            else
            {
                this.transform.position = Vector3.Lerp(this.transform.position, this.targetMove, Time.deltaTime * 4f);
            }
        }
    }

    void endingAnimation()
    {
        // Sets the 0.5 starting scale that the per-frame growth in smallToBig builds on.
        this.transform.position = new Vector3(4.7f, 2.7f, 0f);
        Color color = this.GetComponent<SpriteRenderer>().color;
        color.a = 1f;
        this.GetComponent<SpriteRenderer>().color = color;
        this.GetComponent<Animator>().SetTrigger("starting");
        this.endAnim = true;
        this.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
    }
}
