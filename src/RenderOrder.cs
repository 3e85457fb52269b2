/*
 * Each frame hides renderers whose board object faces away from the puzzle camera. It also sets
 * their render queue from how far the object's lane is from the camera's closest lane, and from
 * its row. Setup comes from SetupChildObject or, if that wasn't called, from Start using a
 * BoardObject on the same object. lastQueue caches the last target so materials are only touched
 * when it changes. PoolReset restores the materials captured in Awake.
 */
using UnityEngine;

	public class RenderOrder : MonoBehaviour
	{
		private const int RENDER_QUEUE_BASE = 1000;
		private const int SORT_BIAS_BASE = 900;
		private const int SORT_BIAS_MOD = 5;
		private const int SORT_BIAS_ROW_OFFSET = 5;
		private const int RENDER_QUEUE_MODELS_ALREADY_IN_SCENE = 1950;
		private const int BOARD_ELEMENT_QUEUE_OFFSET = 1;

    	public float visibilityThreshold;
    	public int queueOffset;
    	
    	public Renderer[] renderers;

		bool forceInvisible;
	
	    private BoardObject boardObject;
	    private PuzzleCamera puzzleCamera;
	    private Puzzle puzzle;
		
		private int lastQueue;
		private int lastActualQueue = -1;
		
		private bool renderersEnabled = true;
	
		private Material[] originalMaterials;
	
		public bool ForceInvisible
		{
			get
			{
				return forceInvisible;
			}
			set
			{
				forceInvisible = value;
			}
		}
	
		public bool Enabled
		{
			set
			{
				renderersEnabled = value;
				// While false, LateUpdate skips all visibility and queue work.
				if (!renderersEnabled)
				{
					for (int i = 0; i < renderers.Length; ++i)
			        {
			            renderers[i].enabled = true;
			        }
				}
			}
		}
	
	
		public void ReplaceRenderer(Renderer original, Renderer replacement)
		{
			for (int j = 0; j < renderers.Length; ++j)
			{
 				if (renderers[j] == original)
				{
					replacement.enabled = original.enabled;
					renderers[j] = replacement;
					// Keeps originalMaterials aligned with renderers so PoolReset restores the
					// replacement's material.
					if (originalMaterials != null && originalMaterials.Length > j)
					{
						originalMaterials[j] = replacement.sharedMaterial;
					}
				}
			}
		}

	
	    public void SetupChildObject(BoardObject parent, bool offsetQueue)
	    {
			boardObject = parent;
			puzzle = Puzzle.GetPuzzle();
			puzzleCamera = puzzle.MainCamera;
			
			if (offsetQueue)
			{
				// Board elements draw one queue slot after other objects at the same position.
				queueOffset+= BOARD_ELEMENT_QUEUE_OFFSET;
			}
	    }
	
		void Awake()
		{
	        originalMaterials = new Material[renderers.Length];
	        for (int i = 0; i < renderers.Length; ++i)
	        {
				originalMaterials[i] = renderers[i].sharedMaterial;
	        }			
		}
	
	    void Start()
	    {
			if (!boardObject)
	        {
	            boardObject = gameObject.GetComponent<BoardObject>();
		        puzzle = Puzzle.GetPuzzle();
				if (puzzle)
				{
		        	puzzleCamera = puzzle.MainCamera;
				}
	        }
	    }
	
	    void LateUpdate()
	    {
			if (renderersEnabled)
			{
		        bool visible = true; 
				// Row and column both -1 is treated as off the board, so the object is always
				// visible.
				if (boardObject && boardObject.Column == -1 && boardObject.Row == -1)
				{
					visible = true;
				}
				else
				{
			        Vector3 normal = -transform.forward;
					if (boardObject)
					{
						normal = -boardObject.transform.forward;
					}
			        Vector3 cameraDir = puzzleCamera.transform.forward;
			
			        float dot = Vector3.Dot(normal, cameraDir);
			
			        // The dot product compares the object's back direction with the camera's
			        // forward direction; above the threshold counts as facing away.
			        if (dot > visibilityThreshold || forceInvisible)
			        {
			            visible = false;
			        }
				}
	
	
			    int targetQueue = -1;
	
			    if(visible && puzzle && boardObject && boardObject.Loaded)
			    {
			        if (boardObject.Column > -1 && boardObject.Row > -1)
			        {
						// lanes wrap around, so take the shorter distance in either direction
			            int laneCount = puzzle.Lanes.Length;
			            int rows = puzzle.RowCount;
						
						int closestLane = puzzleCamera.FindClosestLane();
						// Lanes wrap, so e.g. 8 lanes, closest lane 1 and column 7 give min(6, 2)
						// = 2.
						int distance = Mathf.Min(Mathf.Abs(closestLane - boardObject.Column), laneCount - Mathf.Abs(closestLane - boardObject.Column));

			            // setup the pos bias
						targetQueue = RENDER_QUEUE_BASE + (SORT_BIAS_BASE - distance * rows * SORT_BIAS_MOD) + boardObject.Row*SORT_BIAS_ROW_OFFSET;
			    	}
			    	else
					{
			        	targetQueue = RENDER_QUEUE_MODELS_ALREADY_IN_SCENE;
					}
				}
	
				// A lastQueue of 0 with no offset becomes -1, so a frame whose target is -1 leaves
				// materials untouched.
				if ((lastQueue == 0) && queueOffset == 0)
				{
					lastQueue = -1;
				}

			    for (int i = 0; i < renderers.Length; ++i)
			    {
			        renderers[i].enabled = visible;
	
			        // Reading material gives each renderer its own material instance, so this is
			        // done only when the target changes.
			        if (visible && (lastQueue != targetQueue))
			        {
			            if (targetQueue > -1)
			            {
		 		            renderers[i].material.renderQueue = targetQueue + queueOffset;
							lastActualQueue = targetQueue + queueOffset;
			            }
				        else
					    {
		 		            // A target of -1 falls back to the in-scene queue plus offset.
		 		            renderers[i].material.renderQueue = RENDER_QUEUE_MODELS_ALREADY_IN_SCENE + queueOffset;
							lastActualQueue = RENDER_QUEUE_MODELS_ALREADY_IN_SCENE + queueOffset;
				        }
			        }
			    }
	
				if (lastQueue != targetQueue)
				{
					lastQueue = targetQueue;
				}
			}
	    }
		
		private void PoolReset()
		{
			renderersEnabled = true;			
		    lastQueue = 0;
			lastActualQueue = -1;
			forceInvisible = false;
			for (int i = 0; i < renderers.Length; ++i)
	        {
				renderers[i].enabled = true;
				if (originalMaterials != null && originalMaterials.Length > i)
				{
					// Assigning the originals replaces any per-renderer material instances created
					// by the queue changes.
					renderers[i].material = originalMaterials[i];
				}
				else
				{
					renderers[i].material = renderers[i].sharedMaterial;
				}
	        }
		}
}
