/*
 * Runs a stacking puzzle whose columns are lanes spaced around a circle: a flat array holds at
 * most one BoardObject per cell, columns wrap around, and rows stack upward from row 0. RunGame is
 * the driver coroutine: on each frame of a turn it merges absorbable objects into the one below,
 * runs the queued activation, chain, pop and removal requests, clears fruit triples, then compacts
 * columns with FallBack. The fallingObjects counter tracks objects still settling, and RunGame
 * waits on it. The Register and Explode methods queue requests by cell, and a queued request acts
 * only if the same object still sits in that cell. Rules and Spawner must be assigned before
 * StartGame, and listeners hear about turns, stack changes, new games, resets and game over
 * through callback lists.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using Orbit.Util;
using Orbit.Util.Analytics;
using JsonFx.Json;

public class Puzzle : MonoBehaviour
{
    /// <summary>
    /// Each callback kind receives this Puzzle and is stored in its own list below. RunGame,
    /// ResetGame and EndGame fire these lists at fixed points in the game flow.
    /// </summary>
    public delegate void TurnCompleteCallback( Puzzle puzzle );
    public delegate void ResetGameCallback( Puzzle puzzle );
    public delegate void NewGameCallback( Puzzle puzzle );
    public delegate void GameOverCallback( Puzzle puzzle );
    public delegate void StackChangeCallback( Puzzle puzzle );

    /// <summary>
    /// These counts size the board once in Awake. Awake allocates columnCount * rowCount slots and
    /// places one lane per column.
    /// </summary>
    public int columnCount;
    public int rowCount;
    /// <summary>
    /// This is the distance of each lane from the puzzle's centre. Awake uses it when it lays the
    /// lanes out on a circle.
    /// </summary>
    public float columnRadius;
    public float localColumnRotation = 0.0f;
    public float rowSize;
    /// <summary>
    /// boardShiftDelay is how long RunGame keeps processing chains after a stack change.
    /// explosionStepDelay multiplies the step distance into a per-object pop delay.
    /// explodeAllOfColorDelay is the single delay used by ExplodeAllOfColor.
    /// </summary>
    public float boardShiftDelay;
    public float explosionStepDelay;
    public float explodeAllOfColorDelay;
    /// <summary>
    /// When this is positive, each turn first waits this long while still resolving chains. RunGame
    /// resets it to 0 at the start of every game.
    /// </summary>
    public float spawnNextPieceDelay = 0.0f;

    public PuzzleCamera mainCamera = null;
    public ScoreController scoreController = null;
    public Transform nextFruitSlot = null;

    public float delayBeforeGameStart = 0.0f;
    public float delayBeforeGameEnd = 0.0f;
    public float delayForVictoryExplosion;

    /// <summary>
    /// This is the flat board, indexed by CellToBoardIndex. The top row occupies indices 0 to
    /// columnCount - 1, and row 0 occupies the last columnCount slots. A null slot is an empty
    /// cell.
    /// </summary>
    private BoardObject[] board;
    /// <summary>
    /// This holds rowCount - 1. The index mapping subtracts the row from it, so higher rows get
    /// lower indices.
    /// </summary>
    private int bottomRow;
    private Transform[] lanes;

    /// <summary>
    /// RunGame clears this when a piece is spawned and then keeps resolving the board until
    /// TurnAdvance sets it. If Spawn returns null, it starts out true, so the wait loop runs only
    /// once.
    /// </summary>
    private bool turnAdvance = false;
    /// <summary>
    /// FallBack increments this for each object whose BoardObject.FallBack returns true, and
    /// ObjectLanded decrements it. RunGame waits for it to return to zero before spawning a piece
    /// and before changing the stack.
    /// </summary>
    private int fallingObjects = 0;

    private float dropSpeedFactor;
    /// <summary>
    /// RunGame sets this to UnityEngine.Random.value, which lies in the range 0 to 1, once per
    /// game. It is exposed through RandomVariance.
    /// </summary>
    private float randomVarianceFactor = 0.0f;

    /// <summary>
    /// This is set when rules.WarnStackChange() returns true and cleared just before RunGame tries
    /// to change the stack.
    /// </summary>
    private bool moveUpSoon;
    private bool gameInProgress;

    private int level = 1;
    private GameRules rules;
    private FallingObjectSpawner spawner;
    private int gameMode;

    /// <summary>
    /// The new-game, stack-change and turn-complete lists are fired front to back. The reset and
    /// game-over lists are fired back to front.
    /// </summary>
    private List<TurnCompleteCallback> turnCompleteDelegates = new List<TurnCompleteCallback>();
    private List<ResetGameCallback> resetGameDelegates = new List<ResetGameCallback>();
    private List<NewGameCallback> newGameDelegates = new List<NewGameCallback>();
    private List<GameOverCallback> gameOverDelegates = new List<GameOverCallback>();
    private List<StackChangeCallback> stackChangeDelegates = new List<StackChangeCallback>();

    /// <summary>
    /// Awake assigns this, so if several Puzzles wake up, the last one to wake is the one GetPuzzle
    /// returns.
    /// </summary>
    private static Puzzle puzzleInstance = null;
    public static Puzzle GetPuzzle()
    {
        return puzzleInstance;
    }    
    
    public Transform[] Lanes {
        get { 
            return lanes;
        }
    }
    
    /// <summary>
    /// This is the distance from row 0 to the top row. For example, rowCount 10 and rowSize 0.5
    /// give 4.5.
    /// </summary>
    public float Height {
        get {
            return rowSize * (rowCount - 1);
        }
    }

    /// <summary>
    /// This scans the whole board and returns true only when every slot is null.
    /// </summary>
    public bool IsBoardEmpty()
    {
        bool emptyBoard = true;

        for ( int board_index = 0; board_index < board.Length; ++board_index )
        {
            if ( board[board_index] != null )
            {
                emptyBoard = false;
                break;
            }
        }

        return emptyBoard;
    }

    public int ObjectCount()
    {
        int count = 0;

        for ( int board_index = 0; board_index < board.Length; ++board_index )
        {
            if ( board[board_index] != null )
            {
                ++count;
            }
        }
        
        return count;
    }

    /// <summary>
    /// This counts occupied cells whose object reports Loaded. RunGame does not call it.
    /// </summary>
    public int LoadedObjectCount()
    {
        int count = 0;

        for ( int board_index = 0; board_index < board.Length; ++board_index )
        {
            if ( ( board[board_index] != null ) && board[board_index].Loaded )
            {
                ++count;
            }
        }
        
        return count;
    }

    /// <summary>
    /// The scan starts at index 0, which is the top row. So the cell it reports is the loaded
    /// object in the highest row, at the lowest column. When none exists it returns false and both
    /// outputs stay -1.
    /// </summary>
    public bool FindFirstLoadedObject( out int row, out int column )
    {
        row = -1;
        column = -1;

        for ( int board_index = 0; board_index < board.Length; ++board_index )
        {
            if ( ( board[board_index] != null ) && board[board_index].Loaded )
            {
                BoardIndexToCell( board_index, out row, out column );
                return true;
            }
        }

        return false;
    }

    public int RowCount {
        get {
            return rowCount;
        }
    }
    public float RowSize {
        get {
            return rowSize;
        }
    }

    public PuzzleCamera MainCamera {
        get {
            return mainCamera;
        }
    }
    public ScoreController Score {
        get {
            return scoreController;
        }
    }

    public bool MoveUpSoon {
        get { return moveUpSoon; }
    }

    public float DropSpeedFactor {
        get { return dropSpeedFactor; }
        set { dropSpeedFactor = value; }
    }

    public bool GameInProgress {
        get { return gameInProgress; }
    }

    /// <summary>
    /// The setter forwards the new value to the ScoreController. Assigning the field directly, as
    /// RunGame does, skips that forward.
    /// </summary>
    public int Level {
        get { return level; }
        set 
        { 
            level = value;
            scoreController.Level = value;
        }
    }

    /// <summary>
    /// When the value is non-null, the setter gives the rules a back-reference to this puzzle.
    /// Assigning null only clears the field.
    /// </summary>
    public GameRules Rules {
        get { return rules; }
        set 
        { 
            rules = value;
            if ( rules )
            {
                rules.PuzzleController = this;
            }
        }
    }
    
    /// <summary>
    /// When the value is non-null, assigning it runs spawner.Setup(this). RunGame later calls
    /// spawner.StartGame, Spawn and GameOver.
    /// </summary>
    public FallingObjectSpawner Spawner {
        get { return spawner; }
        set 
        { 
            spawner = value;
            if ( spawner )
            {
                spawner.Setup( this );
            }
        }
    }
    
    public Transform NextFruitSlot {
        get { return nextFruitSlot; }
    }
    
    public float RandomVariance {
        get { return randomVarianceFactor; }
    }
    
    public int OffsetToRow( float offset )
    {
        int row = 0;

        // An offset above the top row gives -1. Zero or a negative offset gives row 0. Otherwise
        // the row is proportional; for example with rowCount 10 and Height 9, offset 4.5 is 50
        // percent and maps to row 5, and offset 9 (the top row) maps to row 9.
        if ( offset > Height )
        {
            row = -1;
        }
        else if ( offset > 0.0f )
        {
            float percent = offset / Height;
            row = Mathf.Min( (int)( rowCount * percent ), rowCount - 1 );
        }

        return row;
    }

    /// <summary>
    /// This is the height of a row above row 0, on the same scale AddObject uses along a lane's up
    /// vector. For example, row 3 with rowSize 0.5 gives 1.5.
    /// </summary>
    public float GetRowOffset( int row )
    {
        return row * rowSize;
    }

    /// <summary>
    /// The scan runs from the top row downward and stops at the first occupied cell. It returns -1
    /// for an empty column. The column goes through CellToBoardIndex, so it wraps.
    /// </summary>
    public int GetHighestOccupiedRow( int col )
    {
        int row = -1;

        for ( int current_row = rowCount - 1; current_row >= 0; --current_row )
        {
            int index = CellToBoardIndex( current_row, col );
            if ( board[index] != null )
            {
                row = current_row;
                break;
            }
        }

        return row;
    }

    /// <summary>
    /// This ends the post-spawn wait loop in RunGame. It only has an effect after Spawn has cleared
    /// turnAdvance.
    /// </summary>
    public void TurnAdvance()
    {
        turnAdvance = true;
    }

    /// <summary>
    /// This is the counterpart of the fallingObjects++ in FallBack. Each object that
    /// BoardObject.FallBack reported as falling is expected to call it once.
    /// </summary>
    public void ObjectLanded()
    {
        fallingObjects--;
    }

    public void PoppedBlob( BoardObject.BoardColor color )
    {
        rules.PoppedBlob( color );
    }

    // list of generic triple so we don't have to define a class
    private List< Pair<BoardObject, Pair<int, int>> > pendingActivations = new List< Pair<BoardObject, Pair<int, int>> >();
    /// <summary>
    /// These entries use the same layout as pendingActivations: First is the object captured at
    /// registration, Second.First is the row and Second.Second is the column. FindChains drains
    /// this list last.
    /// </summary>
    private List< Pair<BoardObject, Pair<int, int>> > pendingRemovals = new List< Pair<BoardObject, Pair<int, int>> >();

    /// <summary>
    /// The match is by cell only, not by object.
    /// </summary>
    public bool IsRegisteredForActivation( int row, int col )
    {
        for ( int i = 0; i < pendingActivations.Count; i++ )
        {
            if ( pendingActivations[i].Second.First == row && pendingActivations[i].Second.Second == col )
            {
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// The request is ignored when the row is out of range, when the cell is empty, or when the
    /// same cell is already queued. The object is captured now so that FindChains can tell if a
    /// different object moved into the cell before the request runs.
    /// </summary>
    public void RegisterForActivation( int row, int col )
    {
        int boardIndex = this.CellToBoardIndex( row, col );
        if ( boardIndex > -1 )
        {
            BoardObject obj = board[boardIndex];
            if ( obj )
            {
                for ( int i = 0; i < pendingActivations.Count; i++ )
                {
                    if ( pendingActivations[i].Second.First == row && pendingActivations[i].Second.Second == col )
                    {
                        return;
                    }
                }

                Pair<int, int> rowColPair = new Pair<int, int>( row, col );
                pendingActivations.Add( new Pair<BoardObject, Pair<int, int> >( obj, rowColPair )  );
            }
        }
    }

    /// <summary>
    /// This follows the same rules as RegisterForActivation. The queued object is later taken off
    /// the board and destroyed, not popped.
    /// </summary>
    public void RegisterForRemoval( int row, int col )
    {
        int boardIndex = this.CellToBoardIndex( row, col );
        if ( boardIndex > -1 )
        {
            BoardObject obj = board[boardIndex];
            if ( obj )
            {
                for ( int i = 0; i < pendingRemovals.Count; i++ )
                {
                    if ( pendingRemovals[i].Second.First == row && pendingRemovals[i].Second.Second == col )
                    {
                        return;
                    }
                }

                Pair<int, int> rowColPair = new Pair<int, int>( row, col );
                pendingRemovals.Add( new Pair<BoardObject, Pair<int, int> >( obj, rowColPair )  );
            }
        }
    }

    /// <summary>
    /// This is one queued pop request. FindChains forwards delay and distance unchanged to
    /// BoardObject.Pop and checks obj against the cell's current object before doing so.
    /// </summary>
    private class PopData
    {
        public BoardObject obj;
        public int row;
        public int col;
        public float delay;
        public int distance;

        public PopData(BoardObject objIn, int rowIn, int colIn, float delayIn, int distanceIn)
        {
            obj = objIn;
            row = rowIn;
            col = colIn;
            delay = delayIn;
            distance = distanceIn;
        }
    }

    /// <summary>
    /// A second request for a cell already queued is dropped, so the delay and distance from the
    /// first request win. ExplodeRadial and ExplodeAllOfColor both queue through this method.
    /// </summary>
    public void RegisterForPop(int row, int col, float delay, int distance)
    {
        int boardIndex = this.CellToBoardIndex(row, col);
        if (boardIndex > -1)
        {
            BoardObject obj = board[boardIndex];
            if (obj)
            {
                for (int i = 0; i < pendingPops.Count; i++)
                {
                    if (pendingPops[i].row == row && pendingPops[i].col == col)
                    {
                        return;
                    }
                }

                pendingPops.Add(new PopData(obj, row, col, delay, distance));
            }
        }
    }

    /// <summary>
    /// Explode fills this list and FindChains empties it. Each entry runs StartChain on its cell.
    /// </summary>
    private List< Pair<BoardObject, Pair<int, int>> > pendingChains = new List< Pair<BoardObject, Pair<int, int>> >();
    private List<PopData> pendingPops = new List<PopData>();

    /// <summary>
    /// Adding the same callback twice stores it twice, and Remove drops only one copy. EndGame
    /// clears the turn-complete and stack-change lists, so those two must be registered again for
    /// every game.
    /// </summary>
    public void RegisterTurnCompleteCallback( TurnCompleteCallback callback )
    {
        turnCompleteDelegates.Add( callback );
    }

    public void UnregisterTurnCompleteCallback( TurnCompleteCallback callback )
    {
        turnCompleteDelegates.Remove( callback );
    }

    public void RegisterGameOverCallback( GameOverCallback callback )
    {
        gameOverDelegates.Add( callback );
    }

    public void UnregisterGameOverCallback( GameOverCallback callback )
    {
        gameOverDelegates.Remove( callback );
    }

    public void RegisterResetGameCallback( ResetGameCallback callback )
    {
        resetGameDelegates.Add( callback );
    }

    public void UnregisterResetGameCallback( ResetGameCallback callback )
    {
        resetGameDelegates.Remove( callback );
    }

    public void RegisterNewGameCallback( NewGameCallback callback )
    {
        newGameDelegates.Add( callback );
    }

    public void UnregisterNewGameCallback( NewGameCallback callback )
    {
        newGameDelegates.Remove( callback );
    }

    public void RegisterStackChangeCallback( StackChangeCallback callback )
    {
        stackChangeDelegates.Add( callback );
    }

    public void UnregisterStackChangeCallback( StackChangeCallback callback )
    {
        stackChangeDelegates.Remove( callback );
    }

    /// <summary>
    /// An out-of-range row is logged and returns null. The column wraps, so column -1 reads the
    /// last column. An empty cell also returns null.
    /// </summary>
    public BoardObject GetObject( int row, int column )
    {
        int validRow = -1;
        int validColumn = -1;
        if ( !ValidateCell( row, column, out validRow, out validColumn ) ) 
        {
            Logger.UserError(Logger.User.MitaRio, "GetObject passed invalid row and column (" + row + ", " + column + ")");
            return null;
        }

        int index = this.CellToBoardIndex( validRow, validColumn );

        BoardObject obj = null;
        if ( index > -1 )
        {
            obj = board[index];
        }
        return obj;
    }

    /// <summary>
    /// Indices 0 to columnCount - 1 are the top row, row rowCount - 1. So the method returns true
    /// as soon as any object reaches the top row. For example, with 8 columns it checks indices 0
    /// to 7.
    /// </summary>
    public bool StackFull()
    {
        bool stackFull = false;

        for ( int index = 0; index < columnCount; ++index )
        {
            if ( board[index] != null )
            {
                stackFull = true;
                break;
            }
        }

        return stackFull;
    }

    /// <summary>
    /// This must run before any board access, because it allocates the board. It also registers the
    /// singleton and builds one child Transform per lane.
    /// </summary>
    void Awake()
    {
        puzzleInstance = this;

        // This is the angle between neighbouring lanes, in radians. For example, with 8 columns it
        // is 45°, so lane 2 sits at (sin 90°, cos 90°) × radius, which is (columnRadius, 0, 0) in
        // local space.
        float angle = 360.0f / columnCount * Mathf.Deg2Rad;

        lanes = new Transform[columnCount];
        for ( int i = 0; i < columnCount; i++ ) 
        {
            Vector3 pos = Vector3.zero;
            pos.x = Mathf.Sin( i * angle ) * columnRadius;
            pos.z = Mathf.Cos( i * angle ) * columnRadius;

            // the lanes face forward so that objects that require the
            // ability to free roam (collision wise) can do so
            Quaternion rot = Quaternion.identity;
            // Lane i is yawed by localColumnRotation plus i times the lane angle in degrees. The
            // rotation is assigned as a world rotation, while the position is set in local space.
            rot.eulerAngles = new Vector3( 0.0f, localColumnRotation + i * angle * Mathf.Rad2Deg, 0.0f );

            GameObject g = new GameObject( string.Concat( "Column ", i ) );
            g.transform.parent = this.transform;
            g.transform.localPosition = pos;
            g.transform.rotation = rot;

            lanes[i] = g.transform;
        }

        board = new BoardObject[columnCount * rowCount];
        // bottomRow must stay rowCount - 1 for the index mapping in CellToBoardIndex. Awake sizes
        // the board once, so changing rowCount or columnCount later will not resize it.
        bottomRow = rowCount - 1;
    }

    /// <summary>
    /// A row outside 0 to rowCount - 1 fails, and both outputs become -1. Columns wrap. For
    /// example, with 8 columns, -1 becomes 7 and 8 becomes 0.
    /// </summary>
    public bool ValidateCell( int row, int col, out int validRow, out int validCol )
    {
        if ( row < 0 || row >= rowCount ) 
        {
            validRow = -1;
            validCol = -1;
            return false;   
        }

        validRow = row;
        validCol = ( col + columnCount ) % columnCount;

        return true;
    }

    /// <summary>
    /// This returns -1 for an invalid row, after logging it. Otherwise it returns the flat index. A
    /// result outside the array also gives -1.
    /// </summary>
    private int CellToBoardIndex( int row, int col )
    {
        int validRow = row;
        int validColumn = col;
        if ( !ValidateCell( row, col, out validRow, out validColumn ) ) 
        {
            Logger.UserError(Logger.User.MitaRio, "Invalid row and column sent to CellToBoardIndex (" + row + ", " + col + ")");
            return -1;   
        }

        // For example, with rowCount 10 and 8 columns, cell (0, 3) becomes (9 - 0) × 8 + 3 = 75,
        // and cell (9, 3) becomes 3.
        int rowOffset = bottomRow - validRow;
        int index = ( rowOffset * columnCount ) + validColumn;
        return ( index >= 0 && index < board.Length ) ? index : -1;
    }

    /// <summary>
    /// This is the inverse of CellToBoardIndex, and it does no validation. For example, index 75
    /// with 8 columns gives column 75 % 8 = 3, offset 9 and row 9 - 9 = 0.
    /// </summary>
    private void BoardIndexToCell( int index, out int row, out int col )
    {
        col = index % columnCount;

        int rowOffset = index / columnCount;
        row = bottomRow - rowOffset;
    }
    
    /// <summary>
    /// This places the object only into an empty, valid cell, then gives it the lane, cell, camera
    /// and controller references. A call on an occupied or invalid cell only logs an error and
    /// leaves the object unparented.
    /// </summary>
    public void AddObject( BoardObject obj, int row, int col )
    {
        int index = CellToBoardIndex( row, col );
        if ( index >= 0 && index < board.Length && board[index] == null )
        {
            board[index] = obj;
            obj.transform.parent = lanes[col];
            obj.transform.rotation = lanes[col].rotation;
            // Row r sits r × rowSize along the lane's up vector, so row 0 is at the lane origin
            // and higher rows are higher up.
            obj.transform.localPosition = lanes[col].up * rowSize * row;
            obj.Row = row;
            obj.Column = col;

            obj.Camera = mainCamera;
            obj.PuzzleController = this;
        }
        else if ( index >= 0 && index < board.Length && board[index] != null )
        {
            Logger.Error( "Attempted to overwrite object " + board[index].name + 
                " with " + obj.name + " at " + row + ", " + col + " (index: " + index + ")" );
        }
        else
        {
            Logger.Error( "Attempted to add object " + obj.name + " at invalid location: " + row + ", " + col + " (index: " + index + ")" );
        }
    }

    /// <summary>
    /// This shifts every row up by one and leaves row 0 empty. Objects in the top row are destroyed
    /// first, because they have nowhere to go. Their positions and Row fields are not updated here;
    /// MoveBoardToPosition does that.
    /// </summary>
    public void AddRow()
    {
        // remove the top row
        for ( int col = 0; col < columnCount; ++col )
        {
            if ( board[col] != null )
            {
                GameObject.Destroy( board[col].gameObject );
                board[col] = null;
            }
        }

        // move bottom-up
        for ( int i = rowCount - 1; i > 0; --i )
        {
            // Working from the top row down, each row receives the contents of the row beneath it,
            // and that lower row is then cleared. For example, with 10 rows, row 9 takes row 8,
            // then row 8 takes row 7, and so on until row 0 is empty.
            int startIndex = CellToBoardIndex( i, 0 );
            int topIndex = CellToBoardIndex( i - 1, 0 );

            for ( int offset = 0; offset < columnCount; ++offset )
            {
                int lowerRow = startIndex + offset;
                int upperRow = topIndex + offset;

                board[lowerRow] = board[upperRow];
                board[upperRow] = null;
            }
        }
    }
    
    /// <summary>
    /// This brings each object's Row and its animated position back in line with the slot it
    /// occupies on the board. Column is not touched. It is called after the rules change the stack
    /// or spawn a new line.
    /// </summary>
    private void MoveBoardToPosition()
    {
        for ( int i = 0; i < rowCount; ++i )
        {
            int rowStartIndex = CellToBoardIndex( i, 0 );
            for ( int j = 0; j < columnCount; ++j )
            {
                int index = rowStartIndex + j;
                BoardObject obj = board[index];
                if ( obj != null ) 
                {
                    obj.MoveToPosition( lanes[j].up * rowSize * i );
                    obj.Row = i;
                }
            }
        }
    }

    private bool IsFruit( BoardObject obj )
    {
        bool isFruit = false;
        if ( obj )
        {
            isFruit = obj.IsFruit;
        }
        return isFruit;
    }

    private bool ColorMatch( BoardObject obj1, BoardObject obj2 )
    {
        bool match = false;
        if ( obj1 && obj2 )
        {
            match = obj1.MatchesMyColor( obj2, false );
        }
        return match;            
    }

    /// <summary>
    /// A null on either side counts as no match. This passes true to MatchesMyColor, where
    /// ColorMatch passes false.
    /// </summary>
    private bool ExactColorMatch( BoardObject obj1, BoardObject obj2 )
    {
        bool match = false;
        if ( obj1 && obj2 )
        {
            match = obj1.MatchesMyColor( obj2, true );
        }
        return match;            
    }

    /// <summary>
    /// The object at index is removed from the board and folded into the object at target, which
    /// stays in its cell.
    /// </summary>
    private void Combine( int index, int target )
    {
        BoardObject customer = board[index];
        BoardObject target_object = board[target];
        board[index] = null;
        
        if ( customer && target_object )
        {
            target_object.CombineWith( customer );
        }
    }

    /// <summary>
    /// This compares the cell with the cell one row lower. It needs row &gt; 0, because row 0 has
    /// nothing beneath it.
    /// </summary>
    private bool TryToCombine( int index, int row, int col )
    {
        bool success = false;

        if ( row > 0 ) 
        {
            BoardObject my_blob = board[index];

            int top_index = CellToBoardIndex( row - 1, col );
            BoardObject top_blob = board[top_index];

            // The pair combines only if exactly one of the two can be absorbed, and the other must
            // accept it through CanCombineWith. The absorbable one is always the one taken off the
            // board.
            if ( my_blob && top_blob && ( my_blob.CanBeAbsorbed() ^ top_blob.CanBeAbsorbed() ) )
            {
                if ( my_blob.CanBeAbsorbed() && top_blob.CanCombineWith( my_blob ) )
                {
                    Combine( index, top_index );
                    success = true;
                }
                else if ( top_blob.CanBeAbsorbed() && my_blob.CanCombineWith( top_blob ) )
                {
                    Combine( top_index, index );
                    success = true;
                }
            }
        }

        return success;
    }

    /// <summary>
    /// The scan runs from row 0 upward and starts only from absorbable objects. It returns true if
    /// any pair merged, which tells RunGame to call FallBack to close the gap.
    /// </summary>
    private bool FindCombinations()
    {
        bool dirty = false;
        
        for ( int row = 0; row < rowCount; ++row )
        {
            for ( int col = 0; col < columnCount; ++col )
            {
                int index = CellToBoardIndex( row, col );
                BoardObject blob = board[index];
                if ( blob && blob.CanBeAbsorbed() && TryToCombine( index, row, col ) )
                {
                    dirty = true;
                }
            }
        }
        
        return dirty;        
    }

    /// <summary>
    /// This drains four queues in a fixed order: activations, chains, pops, removals. Each entry is
    /// checked against the object it captured, and a mismatch or an empty cell is only logged. It
    /// returns true if something acted, and for chains, whenever the chain queue was non-empty.
    /// </summary>
    private bool FindChains()
    {
        bool somethingGotDetonated = false;

        int activeBlobCount = this.pendingActivations.Count;
        if( activeBlobCount > 0 )
        {
            // iterate backwards so we can remove unvalidated blobs as we go
            for( int i = (activeBlobCount - 1); i >= 0; i-- )
            {
                Pair<BoardObject, Pair<int, int>> targetPair = this.pendingActivations[i];
                int row = targetPair.Second.First;
                int col = targetPair.Second.Second;
                // The entry is removed before ActivateSpecial runs. Any activation queued during
                // the call is appended past index i, so it waits for the next FindChains call.
                this.pendingActivations.RemoveAt( i );

                int boardIndex = CellToBoardIndex( row, col );
                BoardObject obj = board[boardIndex];
                if ( obj )
                {
                    // This compares the object captured at registration with the current occupant,
                    // so that an object that fell into the cell after registration is not
                    // activated.
                    if ( targetPair.First != board[boardIndex] )
                    {
                        Logger.UserLog( Logger.User.MitaRio, string.Concat( "Activating different object than we registered (", row, ", ", col, ") camera is ", this.mainCamera.FindClosestLane(), "." ) );
                    }
                    else
                    {

                        obj.ActivateSpecial();
                        
                        somethingGotDetonated = true;
                    }
                }
                else
                {
                    Logger.UserLog( Logger.User.MitaRio, string.Concat( "Not activating NULL object at (", row, ", ", col, ") camera is ", this.mainCamera.FindClosestLane(), "." ) );
                }
            }
        }

        int chainCount = this.pendingChains.Count;
        if ( chainCount > 0 )
        {
            somethingGotDetonated = true;
            // The loop re-reads Count on every pass, so chains queued while StartChain runs are
            // handled in this same pass before the Clear.
            for( int chain_index = 0; chain_index < pendingChains.Count; ++chain_index )
            {
                Pair<BoardObject, Pair<int, int>> targetPair = this.pendingChains[chain_index];
                int row = targetPair.Second.First;
                int col = targetPair.Second.Second;

                int boardIndex = CellToBoardIndex( row, col );
                if ( board[boardIndex] )
                {
                    if ( targetPair.First != board[boardIndex] )
                    {
                        Logger.UserLog( Logger.User.MitaRio, string.Concat( "Chaining different object than we registered (", row, ", ", col, ") camera is ", this.mainCamera.FindClosestLane(), "." ) );
                    }
                    else
                    {
                        StartChain( row, col );
                    }
                }
                else
                {
                    Logger.UserLog( Logger.User.MitaRio, string.Concat( "Chaining NULL object (", row, ", ", col, ") camera is ", this.mainCamera.FindClosestLane(), "." ) );
                }
            }

            pendingChains.Clear();
        }

        int popCount = this.pendingPops.Count;
        if(popCount > 0)
        {
            // iterate backwards so we can remove unvalidated blobs as we go
            for( int i = (popCount - 1); i >= 0; i-- )
            {
                PopData targetData = pendingPops[i];
                int row = targetData.row;
                int col = targetData.col;
                pendingPops.RemoveAt( i );

                int boardIndex = CellToBoardIndex( row, col );
                BoardObject obj = board[boardIndex];
                if ( obj )
                {
                    if ( targetData.obj != board[boardIndex] )
                    {
                        Logger.UserLog( Logger.User.MitaRio, string.Concat( "Popping different object than we registered (", row, ", ", col, ") camera is ", this.mainCamera.FindClosestLane(), "." ) );
                    }
                    else
                    {
                        // The slot is cleared before Pop, so the board no longer counts the object
                        // while its pop animation runs.
                        board[boardIndex] = null;
                        obj.Pop(targetData.delay, targetData.distance, false);
                        somethingGotDetonated = true;
                    }
                }
                else
                {
                    Logger.UserLog( Logger.User.MitaRio, string.Concat( "Popping NULL object (", row, ", ", col, ") camera is ", this.mainCamera.FindClosestLane(), "." ) );
                }
            }
        }

        int removeCount = this.pendingRemovals.Count;
        if(removeCount > 0)
        {
        	// iterate backwards so we can remove unvalidated blobs as we go
        	for( int i = (removeCount - 1); i >= 0; i-- )
        	{
        		Pair<BoardObject, Pair<int, int>> targetPair = this.pendingRemovals[i];
        		int row = targetPair.Second.First;
        		int col = targetPair.Second.Second;
        		this.pendingRemovals.RemoveAt( i );
        
        		int boardIndex = CellToBoardIndex( row, col );
        		BoardObject obj = board[boardIndex];
        		if ( obj )
        		{
        			if ( targetPair.First != board[boardIndex] )
        			{
        				Logger.UserLog( Logger.User.MitaRio, string.Concat( "Removing different object than we registered (", row, ", ", col, ") camera is ", this.mainCamera.FindClosestLane(), "." ) );
        			}
        			else
        			{
        				// Unlike a pop, this destroys the GameObject immediately, with no delay or
        				// distance.
        				board[boardIndex] = null;
        				GameObject.Destroy( obj.gameObject );
        				somethingGotDetonated = true;
        			}
        		}
        		else
        		{
        			Logger.UserLog( Logger.User.MitaRio, string.Concat( "Removing NULL object (", row, ", ", col, ") camera is ", this.mainCamera.FindClosestLane(), "." ) );
        		}
            }
        }

        return somethingGotDetonated;
    }

    /// <summary>
    /// A cell already queued is ignored. The current occupant is captured even when it is null;
    /// FindChains then logs the cell as a null chain.
    /// </summary>
    public void Explode(int row, int col)
    {
        for( int i = 0; i < pendingChains.Count; i++ )
        {
            if ( pendingChains[i].Second.First == row && pendingChains[i].Second.Second == col )
            {
                return;
            }
        }
        
        Pair<int, int> rowColPair = new Pair<int, int>( row, col );

        int index = this.CellToBoardIndex( row, col );
        BoardObject obj = board[index];
        pendingChains.Add( new Pair<BoardObject, Pair<int, int> >( obj, rowColPair )  );
    }

    // Calls the ChainReaction() method which determines which objects
    // will be destroyed and how many points they should add to the
    // score. It then animates these objects using their Pop() methods.
    private void StartChain( int row, int col )
    {
        // chainReactionVisited keeps track of the objects that have
        // already been visited by the ChainReaction() method. This also
        // lets us know by how many steps that object is removed from
        // the original match.
        Dictionary<BoardObject, int> chainReactionVisited = 
            new Dictionary<BoardObject, int>();

        // This returns early for an empty cell. Otherwise the origin object is recorded at step 0
        // and ChainReaction collects every connected exact-colour match with its step distance.
        int myIndex = CellToBoardIndex( row, col );
        BoardObject myObject = board[myIndex];

        if (myObject == null) {
            return;
        }

        chainReactionVisited.Add( myObject, 0 );

        ChainReaction( row, col, 1, chainReactionVisited );

        int fruitCount = 0;
        int ingredientCount = 0;
        int ingredientsStart = 0;

        Transform scoreSlot = myObject.transform;

        // Every collected cell is cleared first, and only then does any Pop run.
        foreach (KeyValuePair<BoardObject, int> pair in chainReactionVisited) {
            myIndex = CellToBoardIndex( pair.Key.Row, pair.Key.Column );
            board[myIndex] = null;
        }

        foreach (KeyValuePair<BoardObject, int> pair in chainReactionVisited) {
            if ( IsFruit( pair.Key ) )
                fruitCount++;
            else {
                ingredientCount++;
                if (pair.Key.Loaded)
                    ingredientsStart++;
            }
            // Each object pops after step × explosionStepDelay, so the explosion ripples outward
            // from the origin. For example, with explosionStepDelay 0.1, an object three steps
            // away pops after 0.3.
            pair.Key.Pop( pair.Value*explosionStepDelay, pair.Value, myObject.explodeRainbow );
        }

        // Ingredients are split into not-loaded ones (the total minus the loaded ones) and loaded
        // ones. Fruit is counted separately. The score text spawns at the origin object.
        int newScore = rules.CalculateScore( ingredientCount - ingredientsStart, 
                                             ingredientsStart, fruitCount, SpecialBombType.None );
        this.AddScore( newScore, scoreSlot, ScoreController.ScoreType.Score, 
                       ingredientCount + fruitCount, true );

        chainReactionVisited.Clear();
    }

    // Explosion centered on (row, col) within the Euclidean distance (radius)
    public void ExplodeRadial( int row, int col, int radius )
    {
        int fruitCount = 0;
        int ingredientCount = 0;
        int ingredientsStart = 0;

        // Start with the main blob.
        int targetIndex = CellToBoardIndex( row, col );
        BoardObject targetBlob = board[targetIndex];
        if( targetBlob == null )
        {
            return;
        }

        Transform scoreSlot = targetBlob.transform;
        
        Dictionary<BoardObject, float> blobsToPop = new Dictionary<BoardObject, float>();
        // The outer j loop offsets the column and the inner i loop offsets the row. Rows outside
        // the board are skipped, and columns wrap.
        for (int j = -radius; j <= radius; j++) {
            for (int i = -radius; i <= radius; i++) {
                // Cells farther than radius from the centre are skipped. For example, radius 1
                // keeps 5 cells, because the diagonals are at 1.41, and radius 2 keeps 13 cells.
                float dist = Mathf.Sqrt(i*i + j*j);
                if( dist > radius ) {
                    continue;
                }

                int validRow = -1;
                int validCol = -1;
                if ( !ValidateCell( row + i, col + j, out validRow, out validCol ) ) {
                    continue;
                }

                int boardIndex = CellToBoardIndex( validRow, validCol );
                if ( boardIndex < 0 || boardIndex >= board.Length || board[boardIndex] == null ) {
                    continue;
                }

                BoardObject obj = board[boardIndex];
                
                // Keying by object means a cell reached twice, which happens when the radius wraps
                // past the column count, is counted once. Its distance is the one from the last
                // visit.
                blobsToPop[obj] = dist;
            }
        }
        
        foreach (KeyValuePair<BoardObject, float> pair in blobsToPop) {
            BoardObject blob = pair.Key;
            if ( IsFruit( blob ) )
                fruitCount++;
            else {
                ingredientCount++;
                if (blob.Loaded)
                    ingredientsStart++;
            }

            float delay = pair.Value;
            // The pop is only queued. The objects stay on the board until FindChains runs, but the
            // score below is added right away. The delay uses the exact distance, while the step
            // is truncated; for example, 1.41 gives step 1.
            this.RegisterForPop( blob.Row, blob.Column, delay*explosionStepDelay, (int)delay );
        }
        blobsToPop.Clear();

        int newScore = rules.CalculateScore( ingredientCount - ingredientsStart, 
                                             ingredientsStart, fruitCount, SpecialBombType.CoconutBomb );
        this.AddScore( newScore, scoreSlot, ScoreController.ScoreType.Score, 
                       ingredientCount + fruitCount, false );
    }

    /// <summary>
    /// This collects the target object plus every object that exactly matches its colour anywhere
    /// on the board. They are popped through the pop queue with one shared delay, and the score
    /// uses the CoconutBomb bonus type.
    /// </summary>
    public void ExplodeAllOfColor( int row, int col )
    {
        int targetIndex = CellToBoardIndex(row, col);
        
        int fruitCount = 0;
        int ingredientCount = 0;
        int ingredientsStart = 0;

        BoardObject myObject = board[targetIndex];
        Dictionary<BoardObject, int> blobsToPop = new Dictionary<BoardObject, int>();

        for(int j = 0; j < rowCount; j++)
        {
            for(int i = 0; i < columnCount; i++)
            {
                int boardIndex = CellToBoardIndex(j, i);
                BoardObject obj = board[boardIndex];
                if(!obj) {
                    continue;
                }

                if ( targetIndex != boardIndex && !ExactColorMatch( myObject, obj ) )
                {
                    continue;
                }

                // Fruit and ingredients are numbered separately, each starting at 1. For example,
                // two fruit and two ingredients get the orders 1 and 2 in each group. The order is
                // passed to Pop as the step.
                int popOrder = ingredientCount + 1;
                if ( IsFruit( obj ) ) {
                    fruitCount++;
                    popOrder = fruitCount;
                }
                else {
                    ingredientCount++;
                    if ( obj.Loaded ) {
                        ingredientsStart++;
                    }
                }
                blobsToPop[obj] = popOrder;
            }
        }
        
        foreach (KeyValuePair<BoardObject, int> pair in blobsToPop) {
            BoardObject blob = pair.Key;
            this.RegisterForPop( blob.Row, blob.Column, explodeAllOfColorDelay, pair.Value );
        }
        blobsToPop.Clear();

        int newScore = rules.CalculateScore(ingredientCount - ingredientsStart, 
                                            ingredientsStart, fruitCount, SpecialBombType.CoconutBomb);
        this.AddScore(newScore, myObject.transform, ScoreController.ScoreType.Score, 
                      ingredientCount + fruitCount, false);
    }

    // This method determines which objects will be destroyed when the
    // user destroys a component of an ingredient piece.
    private void ChainReaction( int row, int col, int step, 
                                Dictionary<BoardObject, int> chainReactionVisited )
    {
        // This is a recursive flood fill over the four neighbours. Each step compares the current
        // cell's object with its neighbour, so a match is checked link by link rather than against
        // the origin. Empty neighbours stop the walk, because ExactColorMatch is false for null.
        int myIndex = CellToBoardIndex( row, col );
        BoardObject myObject = board[myIndex];

        // Mathf.Repeat wraps the column. For example, with 8 columns, column 0's left neighbour is
        // 7.
        int leftCol = (int)Mathf.Repeat( col - 1, columnCount );
        int leftIndex = CellToBoardIndex( row, leftCol );
        BoardObject leftObject = board[leftIndex];

        if( ExactColorMatch( myObject, leftObject ) )
        {
            int visitedStep = -1;
            bool found = chainReactionVisited.TryGetValue( leftObject, out visitedStep );
            // An object is visited again when this path reaches it in fewer steps, so each object
            // ends up with its shortest step count. The origin sits at step 0 and is never
            // revisited.
            if (!found || visitedStep > step) {
                chainReactionVisited[leftObject] = step;
                ChainReaction( row, leftCol, step+1, chainReactionVisited );
            }
        }

        int rightCol = (int)Mathf.Repeat( col + 1, columnCount );
        int rightIndex = CellToBoardIndex( row, rightCol );
        BoardObject rightObject = board[rightIndex];

        if( ExactColorMatch( myObject, rightObject ) )
        {
            int visitedStep = -1;
            bool found = chainReactionVisited.TryGetValue( rightObject, out visitedStep );
            if (!found || visitedStep > step) {
                chainReactionVisited[rightObject] = step;
                ChainReaction( row, rightCol, step+1, chainReactionVisited );
            }
        }
        
        // Rows do not wrap, so the top and bottom rows have no neighbour beyond them.
        if( row + 1 < rowCount )
        {
            int upperRow = row + 1;
            int upperIndex = CellToBoardIndex( upperRow, col );
            BoardObject upperObject = board[upperIndex];

            if( ExactColorMatch( myObject, upperObject ) )
            {
                int visitedStep = -1;
                bool found = chainReactionVisited.TryGetValue( upperObject, out visitedStep );
                if (!found || visitedStep > step) {
                    chainReactionVisited[upperObject] = step;
                    ChainReaction( upperRow, col, step+1, chainReactionVisited );
                }
            }
        }
        
        if( row - 1 >= 0 )
        {
            int lowerRow = row - 1;
            int lowerIndex = CellToBoardIndex( lowerRow, col );
            BoardObject lowerObject = board[lowerIndex];
                
            if( ExactColorMatch( myObject, lowerObject ) )
            {
                int visitedStep = -1;
                bool found = chainReactionVisited.TryGetValue( lowerObject, out visitedStep );
                if (!found || visitedStep > step) {
                    chainReactionVisited[lowerObject] = step;
                    ChainReaction( lowerRow, col, step+1, chainReactionVisited );
                }
            }
        }
    }

    // This method finds the horizontal triples for destruction (middle
    // triples matching, not bottom).
    private bool FindThreeSets()
    {
        bool somethingGotDetonated = false;

        // This counts only fruit newly added to objectsToDestroy, so overlapping triples are not
        // scored twice. For example, four in a row are found from two starting cells but give 4,
        // not 6.
        int fruitCount = 0;
        for( int i = 0; i < rowCount; ++i )
        {
            for ( int j = 0; j < columnCount; ++j )
            {
                int myIndex = CellToBoardIndex( i, j );
                
                BoardObject myObject = board[myIndex];
                if ( myObject )
                {
                    if ( IsFruit( myObject ) )
                    {
                        // Horizontal triples are found looking right from each fruit, and they
                        // wrap around the cylinder. For example, with 8 columns, columns 7, 0 and
                        // 1 form a triple.
                        int rightIndex = CellToBoardIndex( i, (int)Mathf.Repeat( j + 1, columnCount ) );
                        int rightmostIndex = CellToBoardIndex( i, (int)Mathf.Repeat( j + 2, columnCount ) );
                        BoardObject rightObject = board[rightIndex];
                        BoardObject rightmostObject = board[rightmostIndex];
                        if ( rightObject && IsFruit( rightObject ) 
                             && ExactColorMatch( myObject, rightObject )
                             && rightmostObject && IsFruit( rightmostObject ) 
                             && ExactColorMatch( myObject, rightmostObject ) )
                        {
                            int prevCount = fruitCount;
                            if ( !objectsToDestroy.ContainsKey( myIndex ) ) 
                            {
                                objectsToDestroy.Add( myIndex, myObject );
                                fruitCount++;
                            }
                            if ( !objectsToDestroy.ContainsKey( rightIndex ) )
                            {
                                objectsToDestroy.Add( rightIndex, rightObject );
                                fruitCount++;
                            }
                            if ( !objectsToDestroy.ContainsKey( rightmostIndex ) )
                            {
                                objectsToDestroy.Add( rightmostIndex, rightmostObject );
                                fruitCount++;
                            }

                            // A rainbow match is recorded only when the starting fruit's colour is
                            // Any and all three cells of this triple were new.
                            if (myObject.color == BoardObject.BoardColor.Any && fruitCount - prevCount == 3)
                                Statistics.GetInstance().RecordAdditive(StatNames.RainbowFruitMatches, 1);
                        }

                        // Check for vertical only if not bottom row
                        if( i > 1 )
                        {
                            // The i > 1 guard keeps row i - 2 on the board. A triple whose top is
                            // row 2 still includes rows 1 and 0.
                            int lowerIndex = CellToBoardIndex( i - 1, j );
                            int lowermostIndex = CellToBoardIndex( i - 2, j );
                            BoardObject lowerObject = board[lowerIndex];
                            BoardObject lowermostObject = board[lowermostIndex];
                            if ( lowerObject && IsFruit( lowerObject ) 
                                 && ExactColorMatch( myObject, lowerObject )
                                 && lowermostObject && IsFruit( lowermostObject ) 
                                 && ExactColorMatch( myObject, lowermostObject ) )
                            {
                                int prevCount = fruitCount;
                                if ( !objectsToDestroy.ContainsKey( myIndex ) )
                                {
                                    objectsToDestroy.Add( myIndex, myObject );
                                    fruitCount++;
                                }
                                if ( !objectsToDestroy.ContainsKey( lowerIndex ) )
                                {
                                    objectsToDestroy.Add( lowerIndex, lowerObject );
                                    fruitCount++;
                                }
                                if ( !objectsToDestroy.ContainsKey( lowermostIndex ) )
                                {
                                    objectsToDestroy.Add( lowermostIndex, lowermostObject );
                                    fruitCount++;
                                }

                                if( myObject.color == BoardObject.BoardColor.Any && fruitCount - prevCount == 3 )
                                    Statistics.GetInstance().RecordAdditive(StatNames.RainbowFruitMatches, 1);
                            }
                        }
                    }
                }
            }
        }

        // All matched cells are emptied before any Pop runs, as in StartChain.
        foreach( KeyValuePair< int, BoardObject > entry in objectsToDestroy)
        {
            board[entry.Key] = null;
        }
        
        Transform scoreSlot = null;
        foreach( KeyValuePair< int, BoardObject > entry in objectsToDestroy)
        {
            // The score text spawns at whichever entry the dictionary yields first.
            if ( scoreSlot == null )
            {
                scoreSlot = entry.Value.transform;
            }
            entry.Value.Pop( 0.0f, 0, false );
        }

        if ( scoreSlot != null && objectsToDestroy.Count > 0 )
        {
            // Only the fruit count reaches the score, and numBlobs is passed as 0.
            int newScore = rules.CalculateScore( 0, 0, fruitCount, SpecialBombType.None );
            this.AddScore( newScore, scoreSlot, ScoreController.ScoreType.Score, 0, true );
        }

        somethingGotDetonated = objectsToDestroy.Count > 0;
        objectsToDestroy.Clear();

        return somethingGotDetonated;
    }

    /// <summary>
    /// This is a scratch map from board index to object, kept as a field and cleared at the end of
    /// each FindThreeSets call. Keying by index is what removes duplicate matches.
    /// </summary>
    private Dictionary<int, BoardObject> objectsToDestroy = new Dictionary<int, BoardObject>();

    /// <summary>
    /// This compacts each column toward row 0, keeping the order of the objects. For example, a
    /// column holding A, empty, B, C, empty, D ends up as A, B, C, D in rows 0 to 3. The board
    /// changes at once, while the objects animate to their new rows.
    /// </summary>
    private void FallBack()
    {
        for ( int col = 0; col < columnCount; ++col )
        {
            int freeRow = -1;
            bool firstBlob = false;
            for ( int row = 0; row < rowCount; ++row )
            {
                int index = CellToBoardIndex( row, col );
                if ( board[index] == null )
                {
                    if ( freeRow < 0 ) 
                    {
                        freeRow = row;
                    }
                    // firstBlob is true for the first object moved after each run of empty cells.
                    // In the example above, that is B and D, but not C.
                    firstBlob = true;
                }
                else if ( freeRow > -1 && board[index] != null )
                {
                    BoardObject blob = board[index];
                    board[index] = null;

                    int newIndex = CellToBoardIndex( freeRow, col );
                    board[newIndex] = blob;
                    // Only moves that BoardObject.FallBack reports as falling raise the counter.
                    // Each of those is expected to call ObjectLanded later.
                    if( blob.FallBack( freeRow, firstBlob ) )
                    {
                        fallingObjects++;
                    }
                    
                    firstBlob = false;

                    freeRow++;
                }
            }
        }
    }

    /// <summary>
    /// Both overloads pass straight through to the ScoreController.
    /// </summary>
    public void AddScore( int newScore, bool isCombo )
    {
        scoreController.AddScore( newScore, isCombo );
    }

    public void AddScore( int newScore, Transform blob, ScoreController.ScoreType spawnType, int numBlobs,
                          bool computeIsCombo )
    {
        scoreController.AddScore( newScore, blob, spawnType, numBlobs, computeIsCombo );
    }

    /// <summary>
    /// This empties every cell, calling LandWhenDestroyed before destroying each object. It also
    /// drops every queued request, so no stale request runs against a new board.
    /// </summary>
    public void DestroyBoard()
    {
        for ( int index = 0; index < board.Length; ++index )
        {
            if ( board[index] )
            {
                board[index].LandWhenDestroyed();
                GameObject.Destroy( board[index].gameObject );
                board[index] = null;
            }
        }
        pendingActivations.Clear();
        pendingPops.Clear();
        pendingChains.Clear();
        pendingRemovals.Clear();
    }

    /// <summary>
    /// The rules add the line, and then every object's Row and position are synced to the shifted
    /// board.
    /// </summary>
    public void SpawnNewLine()
    {
        rules.SpawnNewLine();
        MoveBoardToPosition();
    }

    /// <summary>
    /// The string form of StartCoroutine is what lets ResetGame stop this coroutine by name.
    /// Immediate saves stay off until EndGame.
    /// </summary>
    public void StartGame()
    {
        StartCoroutine( "RunGame" );
        Analytics.StartTimedEvent(Analytics.Event.ShowGame);

        Statistics.GetInstance().AllowImmediateSave = false;
    }

    /// <summary>
    /// A running game is stopped and ended first, so the game-over callbacks fire before the board
    /// is destroyed and the reset callbacks run.
    /// </summary>
    public void ResetGame()
    {
        if ( gameInProgress )
        {
            StopCoroutine( "RunGame" );
            EndGame();
        }

        DestroyBoard();

        int count = resetGameDelegates.Count;
        // Iterating backward lets a callback unregister itself during the call without skipping
        // the ones still to run.
        for ( int i = count - 1; i >= 0; --i )
        {
            resetGameDelegates[i].Invoke(this);
        }
    }

    /// <summary>
    /// After this, the turn-complete and stack-change callbacks are gone. The new-game, reset and
    /// game-over lists remain.
    /// </summary>
    private void EndGame()
    {
        gameInProgress = false;

        // Clearing because of an odd bug where the HandleStackDestroyed callback was still on the stack from scene one when the new one loaded.
        turnCompleteDelegates.Clear();
        stackChangeDelegates.Clear();
        
        int count = gameOverDelegates.Count;
        for ( int i = count - 1; i >= 0; --i )
        {
            gameOverDelegates[i].Invoke(this);
        }
        
        Analytics.StopTimedEvent(Analytics.Event.ShowGame);

        Statistics.GetInstance().AllowImmediateSave = true;
    }

    /// <summary>
    /// This is one whole game: setup, a loop of turns, optional stack changes, and then the ending.
    /// The loop leaves only when rules.DetectGameOver() returns true. gameStartTime is taken after
    /// the start delay, so that delay is not counted as play time.
    /// </summary>
    private IEnumerator RunGame()
    {
        // gameInProgress is cleared and one frame passes before the reset, so the previous game's
        // state settles before the board is destroyed.
        gameInProgress = false;
        yield return null;
        
        DestroyBoard();
        scoreController.ResetScore();
        scoreController.ResetTime();

        bool gameOver = false;
        moveUpSoon = false;
        dropSpeedFactor = 1.0f;
        level = 1;
        spawnNextPieceDelay = 0.0f;
        // This is one random value per game, in the range 0 to 1, exposed as RandomVariance.
        randomVarianceFactor = UnityEngine.Random.value;

        int delegateCount = newGameDelegates.Count;
        for ( int i = 0; i < delegateCount; ++i )
        {
            newGameDelegates[i].Invoke(this);
        }

        // The new-game listeners get a frame before the spawner, rules and score start.
        yield return null;

        spawner.StartGame();
        rules.StartNewGame();
        scoreController.StartNewGame();
        // The board is synced to the rules' starting layout, and the stack-change listeners then
        // see it as the first stack.
        MoveBoardToPosition();
        
        delegateCount = stackChangeDelegates.Count;
        for ( int i = 0; i < delegateCount; ++i )
        {
            stackChangeDelegates[i].Invoke(this);
        }
        
        gameInProgress = true;

        yield return new WaitForSeconds( delayBeforeGameStart );
        
        float gameStartTime = Time.time;
        while ( !gameOver ) 
        {
            bool dirty = false;
            // A merge leaves a gap, so the board is compacted right away.
            dirty = FindCombinations();
            if ( dirty )
            {
                FallBack();
            }
            
            do 
            {
                // The board keeps resolving chains during this wait, so queued effects are not
                // delayed by it.
                if ( spawnNextPieceDelay > 0.0f ) {
                    float timer = Time.time + spawnNextPieceDelay;
                    while ( Time.time < timer ) {
                        if ( FindChains() ) {
                            FallBack();
                        }
                        yield return null;
                    }
                }
                
                // Wait until everything has landed into place.
                while( fallingObjects > 0 ) 
                {
                    dirty = false;
                    dirty = FindCombinations();
                    // With |= on bool, all three passes run every frame and none of them
                    // short-circuits. A single FallBack then compacts whatever they cleared.
                    dirty |= FindChains();
                    dirty |= FindThreeSets();
                    if ( dirty )
                    {
                        FallBack();
                    }
                    
                    yield return null;
                }
                
                yield return null;
                
                // A piece is spawned only after everything has landed.
                Transform nextObject = spawner.Spawn();

                // A null spawn means no piece will call TurnAdvance, so the flag is preset to true
                // and the loop below runs only once.
                turnAdvance = ( nextObject == null );
                do 
                {
                    yield return null;

                    dirty = false;
                    dirty = FindCombinations();
                    dirty |= FindChains();
                    dirty |= FindThreeSets();
                    if ( dirty )
                    {
                        FallBack();
                    }
                } while ( !turnAdvance );
                
                // These run once the turn has advanced. Their order relative to rules.TurnComplete
                // is fixed here.
                int delCount = turnCompleteDelegates.Count;
                for ( int i = 0; i < delCount; ++i )
                {
                    turnCompleteDelegates[i].Invoke( this );
                }
            
                rules.TurnComplete();
                
                // This catches requests queued by the turn-complete listeners or by the rules,
                // before the game-over check.
                if ( FindChains() )
                {
                    FallBack();
                }

                if ( rules.WarnStackChange() )
                {
                    moveUpSoon = true;
                }

                gameOver = rules.DetectGameOver();
            
                // When the stack is due to change, the loop waits for falling objects to land,
                // still checking for game over.
                while ( fallingObjects > 0 && !gameOver && rules.TimeToChangeStack() )
                {
                    yield return null;
                    gameOver = rules.DetectGameOver();
                }
            } while ( !gameOver && ( fallingObjects > 0 ||!rules.TimeToChangeStack() ) );

            // The inner loop repeats turns until the game ends or the rules report it is time to
            // change the stack with nothing falling. moveUpSoon is cleared at that point.
            moveUpSoon = false;

            // A stack change is applied only when rules.ChangeStack() returns true. Objects are
            // then re-synced to their slots, listeners are told, and chains are processed for
            // boardShiftDelay before game over is checked again.
            if ( !gameOver && rules.ChangeStack() )
            {
                MoveBoardToPosition();
                int count = stackChangeDelegates.Count;
                for ( int i = 0; i < count; ++i )
                {
                    stackChangeDelegates[i].Invoke(this);
                }
    
                yield return null;
                
                float timer = Time.time + boardShiftDelay;
                while ( Time.time < timer ) {
                    if ( FindChains() ) {
                        FallBack();
                    }
                    yield return null;
                }
    
                yield return null;
                gameOver = rules.DetectGameOver();
            }
        }

        Logger.Log("get the fail state " + Time.time);

        // The fail cause chooses between the victory ending below and a plain ending, and it is
        // passed to the score controller, the spawner and the rules.
        FailStateNames failState = rules.FailStateCause;
        
        scoreController.GameOver( failState );
        scoreController.HideHUD();

        spawner.GameOver( failState );

        float gameDuration = Time.time - gameStartTime;
        // Whole seconds are added, counted from the end of the start delay. Fractions are dropped.
        Statistics.GetInstance().RecordAdditive(StatNames.TotalPlayTime, (long)Mathf.Floor(gameDuration));

        // On victory, after EndGame, the remaining board is cleared from its highest occupied row
        // downward, one row per wait.
        if ( failState == FailStateNames.MaxLevelReached )
        {
            EndGame();
            int highRow = -1;
            for ( int col = 0; col < columnCount; ++col )
            {
                highRow = Mathf.Max( highRow, GetHighestOccupiedRow( col ) );
            }

            int step = 0;
            // The row wait spreads delayForVictoryExplosion over the rows. For example, 2 seconds
            // with highRow 4 gives 0.4 seconds per row. With an empty board, highRow is -1 and the
            // loop below never runs.
            float delay = delayForVictoryExplosion / ( highRow + 1 );

            while ( highRow >= 0 )
            {
                for ( int col = 0; col < columnCount; ++col )
                {
                    int index = CellToBoardIndex( highRow, col );
                    if ( board[index] )
                    {
                        // Each object gets a random pop delay between 0 and five row waits. Its
                        // step is the number of rows already cleared.
                        float blobDelay = UnityEngine.Random.Range( 0.0f, delay * 5.0f );
                        board[index].Pop( blobDelay, step, false );
                        board[index] = null;
                    }
                }
                ++step;
                --highRow;

                yield return new WaitForSeconds( delay );
            }
        }
        else
        {
            EndGame();        
        }

        // rules.GameOver is reached only after the end delay, and after EndGame has already run on
        // both paths.
        yield return new WaitForSeconds( delayBeforeGameEnd );
        Logger.Log("rules game over " + Time.time);
        rules.GameOver( failState );
    }
}
