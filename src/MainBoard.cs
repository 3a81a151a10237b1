/*
 * Keeps the board as two grids in step: arrayGame holds each cell's type and blocks holds its
 * PuzzleBtn, both indexed [column, row] with row 0 at the bottom. Update runs a small state
 * machine on triggerAnim. It waits until no block moves, then keeps a swap that made a line or
 * undoes it. After a fall it collects items from the bottom row, resolves cascades, and refreshes
 * the colours once no move is left. Resolve counts souls into MainBoardData, turns one cell of a
 * long line into a spell and removes the rest, and Fall compacts each column and spawns new blocks
 * above it.
 */
using System.Collections.Generic;
using UnityEngine;
using Common;

// The puzzle board of a battle (App.puzzle). Tap a block, then a neighbour, to swap them: three or more of a colour
// in a line fly off as souls (MainBoardData). Four or more leave a spell block, which a tap casts.
public class MainBoard : MonoBehaviour
{
	/// <summary>
	/// Seven columns by six rows; CellPosition adds the row to y, so row 0 is the bottom row and
	/// new blocks enter from the top.
	/// </summary>
	public const int COLS = 7;
	public const int ROWS = 6;

	// arrayGame values: the six soul colours, items, and spells (the numbers BattlePlay.spellMagic takes)
	public const int RED = 1, GREEN = 2, BLUE = 3, YELLOW = 4, PURPLE = 5, WHITE = 6;
	/// <summary>
	/// These are all above WHITE, so FillColours leaves them in place, and CollectDropped removes
	/// them once they reach row 0.
	/// </summary>
	public const int ITEM = 7, PUMPKIN = 8, GEM = 17;
	/// <summary>
	/// Indexed by colour, with entry 0 standing for no colour. A line of four blues (3) leaves
	/// spell 11 and a line of five leaves 21, which keeps every spell inside IsSpell's two ranges.
	/// </summary>
	protected static int[] spellOfColour = { 0, 14, 12, 11, 16, 13, 15 };

	// PuzzleBtn.statusBlock
	public const int FROZEN = 1, POISONED = 2, STONE = 3, MAGNET = 26;

	/// <summary>
	/// Seconds, since they are compared with sums of Time.deltaTime: play between hazards, length
	/// of a hazard, and the gap between poison steps.
	/// </summary>
	protected const float HAZARD_WAIT = 60f;
	protected const float HAZARD_LONG = 10f;
	protected const float POISON_SPREAD = 5f;
	protected const int TOTAL_ITEMS = 3;

	/// <summary>
	/// Both the spacing of the cells and the hit box: BlockAt accepts a touch within half of it on
	/// x and y.
	/// </summary>
	public float blockSize = 0.9f;
	public Vector3 boardOrigin = new Vector3(-2.7f, -4.4f, 0f);
	public Transform soulTarget;
	public AudioClip matchSFX;

	/// <summary>
	/// A value of 0 marks a hole left by RemoveBlock, and Fall fills every hole before the frame
	/// ends.
	/// </summary>
	public int[,] arrayGame = new int[COLS, ROWS];
	/// <summary>
	/// One of "idle", "swap", "swapback", "fall" and "end". Update acts on the first three only
	/// once every block has stopped moving.
	/// </summary>
	public string triggerAnim = "idle";

	protected PuzzleBtn[,] blocks = new PuzzleBtn[COLS, ROWS];
	/// <summary>
	/// Both grids are rebuilt by every FindMatches call and read by Resolve.
	/// </summary>
	protected bool[,] matched = new bool[COLS, ROWS];
	protected int[,] newSpell = new int[COLS, ROWS];
	protected PuzzleBtn selected;
	/// <summary>
	/// The last player swap, kept so that Update can undo it and MarkLine can put a new spell on
	/// the moved cell. Resolve resets them to -1, so spells from cascades land at the start of
	/// their line.
	/// </summary>
	protected int swapCol1, swapRow1, swapCol2, swapRow2;
	/// <summary>
	/// A pool: FlySoul reuses any soul whose move flag is off before it instantiates another.
	/// </summary>
	protected List<SoulMove> souls = new List<SoulMove>();
	protected List<MonsterToPuzzle> statusEffects = new List<MonsterToPuzzle>();
	protected float hintTimer, poisonTimer, hazardTimer;
	protected bool hinted, isHazard, hasStarted;

	void Awake()
	{
		App.GetInstance().puzzle = this;
	}

	void Start()
	{
		// A null first cell means no board exists yet, so whichever of Start and StartTheGame runs
		// first builds it, and the other skips it.
		if (blocks[0, 0] == null)
			CreateBoard();
	}

	public void StartTheGame()
	{
		if (blocks[0, 0] == null)
			CreateBoard();
		hasStarted = true;
		triggerAnim = "idle";
		MainBoardData.lockPuzzle = false;
		hazardTimer = HAZARD_WAIT;
		if (TutorialPlay.Instance != null)
			TutorialPlay.Instance.ProgressTutorial();
	}

	public void endGame(bool result)
	{
		triggerAnim = "end";
		selected = null;
		MainBoardData.lockPuzzle = true;
		BattleScreen.Instance.ShowResultScreenResult(result);
	}

	// the refresh button (and a board left without a move): every soul block gets a new colour
	public void RefreshingBlock()
	{
		// Only soul cells are recoloured, and items, spells and statuses stay. Up to ten more
		// fills are tried while no move exists, after which the last fill stands even if it has
		// none.
		FillColours();
		for (int i = 0; i < 10 && FindMove() == null; i++)
			FillColours();
		hinted = false;
		hintTimer = 0;
	}

	void Update()
	{
		if (!hasStarted || triggerAnim == "end")
			return;
		// Runs before the moving check, so finished status effects are removed even while blocks
		// are still falling.
		CleanStatusEffects();
		if (MainBoardData.stateMacine == "playing") {
			UpdateHazard();
			UpdatePoison();
		}
		// Nothing below runs while any block is still moving: no swap check, no fall step, no
		// touch.
		for (int c = 0; c < COLS; c++)
			for (int r = 0; r < ROWS; r++)
				if (blocks[c, r].isMoving)
					return;

		switch (triggerAnim) {
		case "swap":
			// With no line, the same swap is applied again to send the blocks back, and "swapback"
			// then waits for them to arrive before returning to idle.
			if (FindMatches()) {
				Resolve();
			} else {
				SwapBlocks(swapCol1, swapRow1, swapCol2, swapRow2);
				triggerAnim = "swapback";
			}
			return;
		case "swapback":
			triggerAnim = "idle";
			return;
		case "fall":
			// The order matters. An item on the bottom row is removed and the board falls again,
			// and only on a settled board with nothing to collect are cascades matched. Only after
			// that does the board go idle, refreshing first if no move remains.
			if (CollectDropped())
				Fall();
			else if (FindMatches())
				Resolve();
			else {
				triggerAnim = "idle";
				if (FindMove() == null)
					RefreshingBlock();
			}
			return;
		}

		if (!CanPlay())
			return;
		ReadTouches();
		UpdateHint();
	}

	protected bool CanPlay()
	{
		// The hazard and lockPuzzle block input in every state; otherwise the board plays in
		// "playing", or in a tutorial step that allows it.
		if (MainBoardData.lockPuzzle || isHazard)
			return false;
		if (MainBoardData.stateMacine == "playing")
			return true;
		return TutorialPlay.Instance != null && TutorialPlay.Instance.AllowsBoard();
	}

	// --- making the board ---

	protected void CreateBoard()
	{
		// Each new board starts the soul counts from zero.
		MainBoardData.redSoul = 0;
		MainBoardData.greenSoul = 0;
		MainBoardData.blueSoul = 0;
		MainBoardData.yellowSoul = 0;
		MainBoardData.purpleSoul = 0;
		MainBoardData.whiteSoul = 0;

		for (int c = 0; c < COLS; c++)
			for (int r = 0; r < ROWS; r++) {
				arrayGame[c, r] = 0;
				CreateBlock(c, r, CellPosition(c, r));
			}
		// Every cell is 0 at this point, which is not above WHITE, so this fills the whole board.
		RefreshingBlock();

		if (StageData.isPvP)
			return;
		Dictionary.StageEntry stage = Utils.GetStageEntry();
		if (stage.typeBG == 2 || stage.typeBG == 5) { // "Blocks in the edge is frozen."
			for (int r = 0; r < ROWS; r++) {
				blocks[0, r].SetStatus(FROZEN);
				blocks[COLS - 1, r].SetStatus(FROZEN);
			}
		}
		int t = stage.typeStage;
		if (t == 5 || t == 7 || t == 11 || t == 12 || t == 22 || t == 23 || t == 24) { // "Drop All Item Blocks."
			// With three items this writes columns 1, 3 and 5 of the top row, replacing the
			// colours the refresh chose there.
			for (int i = 0; i < TOTAL_ITEMS; i++)
				arrayGame[1 + i * 2, ROWS - 1] = ITEM;
		}
	}

	protected PuzzleBtn CreateBlock(int c, int r, Vector3 from)
	{
		GameObject go = (GameObject)Instantiate(Resources.Load("Puzzle/Block"));
		go.transform.parent = transform;
		go.transform.position = from;
		PuzzleBtn block = go.GetComponent<PuzzleBtn>();
		block.statusBlock = 0;
		PlaceBlock(block, c, r);
		return block;
	}

	protected void PlaceBlock(PuzzleBtn block, int c, int r)
	{
		blocks[c, r] = block;
		block.col = c;
		block.row = r;
		block.name = "block_" + c + "_" + r;
		// The block is placed at from and then moves to its cell, so new blocks slide in from
		// wherever they were created.
		block.MoveTo(CellPosition(c, r));
	}

	public Vector3 CellPosition(int c, int r)
	{
		// Example: cell (2, 3) gives (-2.7 + 1.8, -4.4 + 2.7, 0) = (-0.9, -1.7, 0).
		return boardOrigin + new Vector3(c * blockSize, r * blockSize, 0f);
	}

	// soul blocks get colours that make no line of three
	protected void FillColours()
	{
		// Cells are filled column by column from the bottom left, so MakesLine only needs to look
		// left and down: those cells are already final. After 20 tries the last colour is kept,
		// and it may still make a line.
		for (int c = 0; c < COLS; c++)
			for (int r = 0; r < ROWS; r++) {
				if (arrayGame[c, r] > WHITE)
					continue;
				int colour = RandomColour();
				for (int i = 0; i < 20 && MakesLine(c, r, colour); i++)
					colour = RandomColour();
				arrayGame[c, r] = colour;
			}
	}

	protected bool MakesLine(int c, int r, int colour)
	{
		return (c >= 2 && arrayGame[c - 1, r] == colour && arrayGame[c - 2, r] == colour)
			|| (r >= 2 && arrayGame[c, r - 1] == colour && arrayGame[c, r - 2] == colour);
	}

	protected int RandomColour()
	{
		// On typeBG 1, green gets an extra 1 in 7 draw before the uniform draw over 1 to 6. That
		// makes its chance 1/7 + 6/7 × 1/6 = 2/7.
		if (!StageData.isPvP && Utils.GetStageEntry().typeBG == 1 && Random.Range(0, 7) == 0)
			return GREEN; // "Green souls is easier to get."
		return Random.Range(RED, WHITE + 1);
	}

	protected int RandomBlock()
	{
		// Outside PvP, a Halloween stage gives a pumpkin 1 time in 10, and any stage gives a gem 1
		// time in 150 of the remaining draws.
		if (!StageData.isPvP && StageData.statusStageType == StageData.HALLOWEEN_EVENT_STAGE && Random.Range(0, 10) == 0)
			return PUMPKIN;
		if (!StageData.isPvP && Random.Range(0, 150) == 0)
			return GEM;
		return RandomColour();
	}

	public static bool IsColour(int type)
	{
		return type >= RED && type <= WHITE;
	}

	public static bool IsSpell(int type)
	{
		return (type >= 11 && type <= 16) || (type >= 21 && type <= 26);
	}

	// --- the player's touches ---

	protected void ReadTouches()
	{
		foreach (Touch touch in Input.touches) {
			// Only touches that begin in this frame count, so holding a finger down does nothing
			// more.
			if (touch.phase != TouchPhase.Began)
				continue;
			Vector3 world = Camera.main.ScreenToWorldPoint(touch.position);
			TouchBlock(BlockAt(world));
		}
	}

	protected PuzzleBtn BlockAt(Vector3 world)
	{
		for (int c = 0; c < COLS; c++)
			for (int r = 0; r < ROWS; r++) {
				Vector3 pos = blocks[c, r].transform.position;
				if (Mathf.Abs(pos.x - world.x) <= blockSize / 2 && Mathf.Abs(pos.y - world.y) <= blockSize / 2)
					return blocks[c, r];
			}
		return null;
	}

	protected void TouchBlock(PuzzleBtn block)
	{
		hintTimer = 0;
		// A frozen or stone block, or empty space, cancels the selection. A poisoned block can
		// still be picked.
		if (block == null || block.statusBlock == FROZEN || block.statusBlock == STONE) {
			selected = null;
			return;
		}
		if (IsSpell(arrayGame[block.col, block.row])) {
			selected = null;
			CastSpell(block);
			return;
		}
		// A first tap selects a block. A tap at a Manhattan distance other than 1 moves the
		// selection: (2,3) then (3,3) swaps, but (2,3) then (3,4) or the same block again just
		// re-selects.
		if (selected == null || Mathf.Abs(selected.col - block.col) + Mathf.Abs(selected.row - block.row) != 1) {
			selected = block;
			return;
		}
		swapCol1 = selected.col;
		swapRow1 = selected.row;
		swapCol2 = block.col;
		swapRow2 = block.row;
		selected = null;
		SwapBlocks(swapCol1, swapRow1, swapCol2, swapRow2);
		triggerAnim = "swap";
	}

	protected void SwapBlocks(int c1, int r1, int c2, int r2)
	{
		// Both the types and the block objects trade cells; calling this again with the same cells
		// undoes it.
		PuzzleBtn b1 = blocks[c1, r1];
		PuzzleBtn b2 = blocks[c2, r2];
		int type = arrayGame[c1, r1];
		arrayGame[c1, r1] = arrayGame[c2, r2];
		arrayGame[c2, r2] = type;
		PlaceBlock(b1, c2, r2);
		PlaceBlock(b2, c1, r1);
		hinted = false;
	}

	protected void CastSpell(PuzzleBtn block)
	{
		int spell = arrayGame[block.col, block.row];
		// Fall sets the state to "fall", so the board refills and cascades before the player can
		// tap again.
		RemoveBlock(block.col, block.row);
		Fall();
		App.GetInstance().battle.spellMagic(spell);
	}

	// --- matching ---

	protected bool FindMatches()
	{
		bool found = false;
		for (int c = 0; c < COLS; c++)
			for (int r = 0; r < ROWS; r++) {
				matched[c, r] = false;
				newSpell[c, r] = 0;
			}
		// Each run is skipped whole (c += len, with len at least 1), so every run is marked once.
		// Rows and columns are marked separately, so the cells of an L or T shape are shared.
		for (int r = 0; r < ROWS; r++)
			for (int c = 0; c < COLS; ) {
				int len = LineLength(c, r, 1, 0);
				if (len >= 3) {
					MarkLine(c, r, 1, 0, len);
					found = true;
				}
				c += len;
			}
		for (int c = 0; c < COLS; c++)
			for (int r = 0; r < ROWS; ) {
				int len = LineLength(c, r, 0, 1);
				if (len >= 3) {
					MarkLine(c, r, 0, 1, len);
					found = true;
				}
				r += len;
			}
		return found;
	}

	protected int LineLength(int c, int r, int dc, int dr)
	{
		int type = arrayGame[c, r];
		// A cell that is not a soul, or is stone, starts no run. Stone also ends a run, so stone
		// blocks never match.
		if (!IsColour(type) || blocks[c, r].statusBlock == STONE)
			return 1;
		int len = 1;
		while (c + dc * len < COLS && r + dr * len < ROWS && arrayGame[c + dc * len, r + dr * len] == type
			&& blocks[c + dc * len, r + dr * len].statusBlock != STONE)
			len++;
		return len;
	}

	protected void MarkLine(int c, int r, int dc, int dr, int len)
	{
		// The spell goes to the first cell of the line unless a swapped cell lies in it. Four in a
		// line gives the base spell, and five or more gives the base spell plus 10.
		int spellCol = c, spellRow = r;
		for (int i = 0; i < len; i++) {
			int cc = c + dc * i, rr = r + dr * i;
			matched[cc, rr] = true;
			if ((cc == swapCol1 && rr == swapRow1) || (cc == swapCol2 && rr == swapRow2)) {
				spellCol = cc;
				spellRow = rr;
			}
		}
		if (len >= 4)
			newSpell[spellCol, spellRow] = spellOfColour[arrayGame[c, r]] + (len >= 5 ? 10 : 0);
	}

	protected void Resolve()
	{
		for (int c = 0; c < COLS; c++)
			for (int r = 0; r < ROWS; r++)
				if (matched[c, r]) {
					CureAround(c, r);
					PuzzleBtn block = blocks[c, r];
					// Only plain or frozen blocks give a soul; poisoned and other statused blocks
					// are removed without one.
					if (block.statusBlock == 0 || block.statusBlock == FROZEN) {
						AddSoul(arrayGame[c, r]);
						FlySoul(block.transform.position);
					}
					// The spell cell keeps its block object with a new type and no status. Every
					// other matched cell becomes a hole for Fall.
					if (newSpell[c, r] > 0) {
						arrayGame[c, r] = newSpell[c, r];
						block.SetStatus(0);
					} else {
						RemoveBlock(c, r);
					}
				}
		swapCol1 = swapRow1 = swapCol2 = swapRow2 = -1;
		SFXObject.Instance.PlaySoundFX(matchSFX);
		if (TutorialPlay.Instance != null && TutorialPlay.Instance.IsWaitingFor(TutorialPlay.MATCH))
			TutorialPlay.Instance.ProgressTutorial();
		Fall();
	}

	// "You can destroy the block near it to remove poisoned."
	protected void CureAround(int c, int r)
	{
		int[] dc = { 1, -1, 0, 0 };
		int[] dr = { 0, 0, 1, -1 };
		for (int i = 0; i < 4; i++) {
			int cc = c + dc[i], rr = r + dr[i];
			// Clears any status, not only poison, from unmatched neighbours that still exist.
			if (cc >= 0 && cc < COLS && rr >= 0 && rr < ROWS && !matched[cc, rr] && blocks[cc, rr] != null && blocks[cc, rr].statusBlock != 0)
				blocks[cc, rr].SetStatus(0);
		}
	}

	protected void AddSoul(int colour)
	{
		switch (colour) {
		case RED: MainBoardData.redSoul++; break;
		case GREEN: MainBoardData.greenSoul++; break;
		case BLUE: MainBoardData.blueSoul++; break;
		case YELLOW: MainBoardData.yellowSoul++; break;
		case PURPLE: MainBoardData.purpleSoul++; break;
		case WHITE: MainBoardData.whiteSoul++; break;
		}
	}

	protected void FlySoul(Vector3 from)
	{
		SoulMove soul = null;
		foreach (SoulMove s in souls)
			if (!s.move) {
				soul = s;
				break;
			}
		if (soul == null) {
			soul = ((GameObject)Instantiate(Resources.Load("Puzzle/Soul"))).GetComponent<SoulMove>();
			soul.transform.parent = transform;
			souls.Add(soul);
		}
		soul.transform.position = from;
		soul.targetPos = soulTarget.position;
		soul.setSudut();
		soul.move = true;
	}

	protected void RemoveBlock(int c, int r)
	{
		// Destroy takes effect later in the frame, so the object lingers under this name. The null
		// entry and type 0 are what Fall reads as a hole.
		blocks[c, r].name = "block_removed";
		Destroy(blocks[c, r].gameObject);
		blocks[c, r] = null;
		arrayGame[c, r] = 0;
	}

	// blocks fall into the holes, new ones come from above
	protected void Fall()
	{
		for (int c = 0; c < COLS; c++) {
			// to is the next free row from the bottom: each surviving block, with its status,
			// moves down to it.
			int to = 0;
			for (int r = 0; r < ROWS; r++) {
				if (blocks[c, r] == null)
					continue;
				if (r != to) {
					arrayGame[c, to] = arrayGame[c, r];
					PlaceBlock(blocks[c, r], c, to);
					blocks[c, r] = null;
				}
				to++;
			}
			for (int r = to; r < ROWS; r++) {
				arrayGame[c, r] = RandomBlock();
				// New blocks start stacked above the board. With two holes (to = 4), rows 4 and 5
				// start at rows 6 and 7 and fall in order.
				CreateBlock(c, r, CellPosition(c, ROWS + r - to));
			}
		}
		hinted = false;
		triggerAnim = "fall";
	}

	// items that reach the bottom row are collected
	protected bool CollectDropped()
	{
		bool any = false;
		for (int c = 0; c < COLS; c++) {
			int type = arrayGame[c, 0];
			if (type != ITEM && type != PUMPKIN && type != GEM)
				continue;
			RemoveBlock(c, 0);
			any = true;
			if (type == ITEM) {
				// The item is removed before the count, so the flag is false when the last item on
				// the board has just been collected.
				App.GetInstance().battle.ItemDropped(ITEM, CountBlocks(ITEM) > 0);
			} else if (type == PUMPKIN) {
				StageData.collectedPumpkin++;
			} else {
				StageData.gemCollect++;
				PlayerData.ReceiveGem(1);
				BattleScreen.Instance.PlayGetGem();
			}
		}
		// True makes Update call Fall to refill the emptied bottom cells.
		return any;
	}

	public int CountBlocks(int type)
	{
		int total = 0;
		for (int c = 0; c < COLS; c++)
			for (int r = 0; r < ROWS; r++)
				if (arrayGame[c, r] == type)
					total++;
		return total;
	}

	// --- the hint after Utils.LONG_TO_HINT ---

	protected void UpdateHint()
	{
		// The hint shows once after Utils.LONG_TO_HINT seconds without a tap (TouchBlock resets
		// the timer). A swap, a fall or a refresh allows it again.
		if (hinted)
			return;
		hintTimer += Time.deltaTime;
		if (hintTimer < Utils.LONG_TO_HINT)
			return;
		hinted = true;
		PuzzleBtn block = FindMove();
		if (block != null)
			block.GetComponent<Animator>().SetTrigger("hint");
	}

	// a spell block to tap, or a block whose swap with its right or upper neighbour makes a line
	protected PuzzleBtn FindMove()
	{
		// Checking only the right and upper neighbour covers every adjacent pair once. A spell
		// block counts as a move because a tap casts it.
		for (int c = 0; c < COLS; c++)
			for (int r = 0; r < ROWS; r++)
				if (IsSpell(arrayGame[c, r]) || SwapMakesLine(c, r, c + 1, r) || SwapMakesLine(c, r, c, r + 1))
					return blocks[c, r];
		return null;
	}

	public bool SwapMakesLine(int c1, int r1, int c2, int r2)
	{
		if (c2 >= COLS || r2 >= ROWS)
			return false;
		int s1 = blocks[c1, r1].statusBlock, s2 = blocks[c2, r2].statusBlock;
		// Frozen and stone blocks are left out, as TouchBlock refuses them.
		if (s1 == FROZEN || s1 == STONE || s2 == FROZEN || s2 == STONE)
			return false;
		int type = arrayGame[c1, r1];
		// The types are swapped in place for the test and put back before returning; no block
		// object moves.
		arrayGame[c1, r1] = arrayGame[c2, r2];
		arrayGame[c2, r2] = type;
		bool line = LineThrough(c1, r1) || LineThrough(c2, r2);
		arrayGame[c2, r2] = arrayGame[c1, r1];
		arrayGame[c1, r1] = type;
		return line;
	}

	protected bool LineThrough(int c, int r)
	{
		int type = arrayGame[c, r];
		if (!IsColour(type))
			return false;
		int h = 1, v = 1;
		// Counts the run through the cell on both sides in each direction, stopping at another
		// type or at stone.
		for (int i = c - 1; i >= 0 && arrayGame[i, r] == type && blocks[i, r].statusBlock != STONE; i--) h++;
		for (int i = c + 1; i < COLS && arrayGame[i, r] == type && blocks[i, r].statusBlock != STONE; i++) h++;
		for (int i = r - 1; i >= 0 && arrayGame[c, i] == type && blocks[c, i].statusBlock != STONE; i--) v++;
		for (int i = r + 1; i < ROWS && arrayGame[c, i] == type && blocks[c, i].statusBlock != STONE; i++) v++;
		return h >= 3 || v >= 3;
	}

	// --- hazard and poison ---

	protected void UpdateHazard()
	{
		if (StageData.isPvP)
			return;
		int t = Utils.GetStageEntry().typeStage;
		// Only outside PvP, and only on stage types 10, 11 and 17 to 22. Update calls this only
		// while "playing", so a pause stops the countdown.
		if (!(t == 10 || t == 11 || (t >= 17 && t <= 22)))
			return;
		hazardTimer -= Time.deltaTime;
		if (!isHazard) {
			// The number shown is rounded up: 59.2 seconds left shows 60.
			BattleScreen.Instance.SetHazardTimeNumber(Mathf.CeilToInt(hazardTimer));
			if (hazardTimer <= 0) {
				isHazard = true;
				selected = null;
				hazardTimer = HAZARD_LONG;
				BattleScreen.Instance.SetHazardOffObject(true);
			}
		} else {
			BattleScreen.Instance.SetHazardOffTimeNumber(Mathf.CeilToInt(hazardTimer));
			if (hazardTimer <= 0) {
				isHazard = false;
				hazardTimer = HAZARD_WAIT;
				BattleScreen.Instance.SetHazardOffObject(false);
			}
		}
	}

	// "Poisoned block will spread to its neighbors."
	protected void UpdatePoison()
	{
		poisonTimer += Time.deltaTime;
		if (poisonTimer < POISON_SPREAD)
			return;
		poisonTimer = 0;
		List<PuzzleBtn> next = new List<PuzzleBtn>();
		for (int c = 0; c < COLS; c++)
			for (int r = 0; r < ROWS; r++) {
				if (blocks[c, r].statusBlock != POISONED)
					continue;
				// Random.Range(-1, 2) gives -1, 0 or 1. On 0 the step goes up or down instead, so
				// left and right each get 1/3 and up and down each get 1/6.
				int cc = c + Random.Range(-1, 2), rr = r;
				if (cc == c)
					rr = r + (Random.Range(0, 2) == 0 ? -1 : 1);
				// Only a plain soul block can be poisoned. Targets are gathered first so that a
				// block poisoned in this step does not spread until the next one.
				if (cc >= 0 && cc < COLS && rr >= 0 && rr < ROWS && blocks[cc, rr].statusBlock == 0 && IsColour(arrayGame[cc, rr]))
					next.Add(blocks[cc, rr]);
			}
		foreach (PuzzleBtn block in next)
			block.SetStatus(POISONED);
	}

	// --- monsters' skills on the board (MonsterToPuzzle lands on a block and calls the three below) ---

	public void PrepareStatusBlock(int skill, Vector3 pos, int howMuch)
	{
		if (!hasStarted || triggerAnim == "end")
			return;
		// A howMuch of 0 or less still sends one effect.
		int total = Mathf.Max(howMuch, 1);
		if (Utils.isUseSupportSkill(skill)) {
			// Among support skills, only healing and purify act: they send effect 9 to as many
			// statused blocks as howMuch allows, scanning column by column.
			if (skill != (int)MonsterBasicAttack.HEALING && skill != (int)MonsterBasicAttack.PURIFY)
				return;
			for (int c = 0; c < COLS; c++)
				for (int r = 0; r < ROWS && total > 0; r++)
					if (blocks[c, r].statusBlock != 0) {
						SendStatus(9, c, r);
						total--;
					}
			return;
		}
		int dc = 0, dr = 0;
		if (Utils.infectHorizontally(skill))
			dc = 1;
		else if (Utils.infectVertically(skill))
			dr = 1;
		else if (Utils.infectDiagonally(skill))
			dc = dr = 1;
		int col = Random.Range(0, COLS), row = Random.Range(0, ROWS);
		for (int i = 0; i < total; i++) {
			if (dc == 0 && dr == 0) {
				col = Random.Range(0, COLS);
				row = Random.Range(0, ROWS);
			}
			// Patterned skills step from one random cell and wrap at the edges. Horizontal with
			// three effects from (5,2) hits (5,2), (6,2) and (0,2). Without a pattern, each effect
			// picks a fresh random cell, and cells may repeat.
			int cc = (col + dc * i) % COLS, rr = (row + dr * i) % ROWS;
			SendStatus(skill, cc, rr);
		}
	}

	protected void SendStatus(int stats, int c, int r)
	{
		GameObject go = (GameObject)Instantiate(Resources.Load("Puzzle/StatusEffect"));
		go.transform.parent = transform;
		go.transform.position = CellPosition(c, r);
		go.transform.localScale = new Vector3(0.5f, 0.5f, 1f);
		MonsterToPuzzle effect = go.GetComponent<MonsterToPuzzle>();
		effect.stats = stats;
		// The effect stays where it spawns and carries its cell as (column, row). It stays in
		// statusEffects until its move flag goes off, and CleanStatusEffects then destroys it.
		effect.target2Change = new Vector2(c, r);
		effect.targetMove = go.transform.position;
		effect.move = true;
		statusEffects.Add(effect);
	}

	protected void CleanStatusEffects()
	{
		for (int i = statusEffects.Count - 1; i >= 0; i--)
			if (!statusEffects[i].move) {
				Destroy(statusEffects[i].gameObject);
				statusEffects.RemoveAt(i);
			}
	}

	public void CreateBlockStatus(int col, int row, int status)
	{
		blocks[col, row].SetStatus(status);
	}

	public void DestroyedBlock(int col, int row)
	{
		int type = arrayGame[col, row];
		// Items, pumpkins and gems cannot be destroyed by a skill; they leave only through the
		// bottom row.
		if (type == ITEM || type == PUMPKIN || type == GEM)
			return;
		RemoveBlock(col, row);
		Fall();
	}

	public void HealBlock(int col, int row)
	{
		blocks[col, row].SetStatus(0);
	}

	// the tutorial hands the player a spell block
	public void CreateSpellBlock(int spell)
	{
		// With 7 columns and 6 rows this is cell (3, 3). Its block object is kept, and only its
		// type and status change.
		int c = COLS / 2, r = ROWS / 2;
		arrayGame[c, r] = spell;
		blocks[c, r].SetStatus(0);
	}
}
