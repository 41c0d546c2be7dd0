/*
 * Builds and edits a diggable 2D terrain using marching squares. A grid of corner values from 0 to
 * 100 is read from a text asset, and each cell becomes a small mesh of the area above the iso
 * level of 50, plus up to two thin brick objects lying along the iso line. VStart runs setup in a
 * fixed order, because loading the data can enlarge width and height before the trigger collider
 * and the cells are sized from them. FingerDig, ShipDig and RefillAt all lead to AlterCell, which
 * lowers or raises one cell's corners, writes them into the neighbours sharing those corners and
 * into the data grid, and re-meshes every touched cell. Bricks leaving a cell are parked in a
 * pooled container, and the vertex, triangle and UV lists are scratch buffers shared by every
 * GetCellContours call.
 */
using UnityEngine;
using System.IO;
using System.Collections.Generic;
using System.Collections;

namespace Lib.InGame.Terrain2D
{
	/// <summary>
	/// Node values in data are indexed [column, row] with row growing upward; a cell (k, j) spans
	/// nodes k..k+1 and j..j+1 and keeps a copy of them clockwise from top-left as values[0..3].
	/// </summary>
	public class Terrain2D: Lib.GameEngine.States.GameBehaviour
	{				
		private const string	NAME_CONTOUR_COLLECTOR	= "00 Contour Collector";
		private const string	NAME_CELL_CONTAINER		= "01 Cells Container";
		/// <summary>
		/// Pooled bricks wait at this height, above the terrain.
		/// </summary>
		private const float		CONTOUR_COLLECTOR_Y_POS = 40f;
		/// <summary>
		/// Side of one cell in local units; every mesh vertex and contour endpoint lies between 0
		/// and this value.
		/// </summary>
		private const float		CELL_SCALE				= 0.4f;
		/// <summary>
		/// A corner counts as solid only when strictly above this value, so a node at exactly 50 is
		/// empty.
		/// </summary>
		private const float		ISO_LEVEL				= 50f;
		private const float		ISO_VALUE_MIN			= 0f;
		private const float		ISO_VALUE_MAX			= 100f;
		/// <summary>
		/// Y scale of each brick; half of it is also added to the brick length.
		/// </summary>
		private const float		COLLISION_THIKNESS		= 0.06f;
		private const float		COLLISION_DEPTH			= 0f;

		public bool				diggable;
		
		public string			FILE_NAME_DEFAULT		= "Terrain name";
		public string			fileName;
		public string			FILE_FOLDER				= "/Resources/Terrain Data/";
		
		/// <summary>
		/// Rows of cells; raised to the text asset's height if that is larger.
		/// </summary>
		public int				height;
		
		/// <summary>
		/// Columns of cells; starts at TERRAIN_WIDTH and may be raised by PopulateDataArray.
		/// </summary>
		private int 			width;
		
		private int 			TERRAIN_WIDTH			= 18;
		
		/// <summary>
		/// Number of bricks cloned into the contour container up front.
		/// </summary>
		private int 			COLLECTOR_BUFFER_SIZE	= 300;
		
		/// <summary>
		/// Corners closer than this to a dig point get lowered; 0.585 is about 1.46 cells.
		/// </summary>
		private float 			DIG_RADIUS 				= 0.585f;
		
		
		public Material			material;
		
		/// <summary>
		/// Prefab cloned for contour bricks; BuildCellContour reads its Border component and fills
		/// in the owning cell.
		/// </summary>
		public GameObject 		brick;
		
		public GameObject 		diggingFx;
		
		/// <summary>
		/// Number of cell rows over which the texture's v coordinate goes from 0 to 1.
		/// </summary>
		public int				texThreshold;
		
		/// <summary>
		/// U span of one cell, 1/width at Initialize time; with width 18 a cell covers 0.0556 of
		/// the texture.
		/// </summary>
		private float			texRatioX;
		private float			texRatioY;
		
		private GameObject		cellsContainer;
					
		/// <summary>
		/// First line "height;width", then one "x,y,value" line per grid node.
		/// </summary>
		public TextAsset 		terrainData;

		/// <summary>
		/// Node values, (width+1) by (height+1), kept in step with the cells' corner copies by
		/// AlterCell.
		/// </summary>
		private float[,]		data 					= null;
		private Cell[,]			cells 					= null;
		
		
		/// <summary>
		/// Parent of idle bricks: BuildCellContour takes its first child and CollectCellContour
		/// returns bricks to it.
		/// </summary>
		private GameObject		contoursContainer;
		
		/// <summary>
		/// Scratch vectors reused for every brick by BuildCellContour; only z of the rotation is
		/// ever written apart from the NaN resets.
		/// </summary>
		private Vector3			contourPos;
		private Vector3			contourScale;
		private Vector3			contourRot;
		private Vector3 		contourPosOffset;
		
		/// <summary>
		/// Mesh lists filled by GetCellContours for one cell at a time and cleared at its start.
		/// </summary>
		private ArrayList 		vertices				= null;
		private ArrayList 		triangles				= null;
		private ArrayList 		uvs						= null;
		
		/// <summary>
		/// UV of the current cell's bottom-left node, set by GetCellContours.
		/// </summary>
		private Vector2			baseUVCoords;

        /// <summary>
        /// When true, AlterCell ignores its refill argument and refills while LeftShift is held.
        /// </summary>
        public bool editMode { get; private set; }

        /// <summary>
        /// Order matters: containers must exist before cells are parented, and PopulateDataArray
        /// must size width and height before the collider and BuildEntireTerrain read them.
        /// </summary>
        internal override void VStart()
        {
            Initialize();
            CreateContainers();
            PopulateDataArray();
            CreateTerrainCollider();
            BuildEntireTerrain();
        }
		
		private void Initialize()
		{
			width			= TERRAIN_WIDTH;
			
			texRatioX		= 1 / (float)width;
			texRatioY		= 1 / (float)texThreshold;
			
			contourPos		= new Vector3();
			contourScale	= new Vector3();
			contourRot		= new Vector3();
			contourPosOffset	= new Vector3();
			
			vertices	 	= new ArrayList();
			triangles 		= new ArrayList();
			uvs 			= new ArrayList();
				 
			baseUVCoords	= new Vector2();
		}
		
		private void CreateContainers()
		{
			// The collector sits at world (0, 40, 0), and every pooled brick rests at its local
			// origin.
			contoursContainer		= new GameObject(NAME_CONTOUR_COLLECTOR);
			contoursContainer.transform.parent	= gameObject.transform;
			contoursContainer.transform.position = new Vector3(0,CONTOUR_COLLECTOR_Y_POS,0);
			
			for (int i = 0; i < COLLECTOR_BUFFER_SIZE; i++)
			{
				Transform t		= (Instantiate(brick.transform,Vector3.zero,Quaternion.identity) as Transform);
				t.transform.parent	= contoursContainer.transform;
				t.transform.localPosition	= Vector3.zero;
				t.gameObject.name			= "Contour : "+i;
			}
			
			// Cell objects go under this container at the terrain's origin, so a cell object's
			// local position equals the cell's pos.
			cellsContainer					= new GameObject(NAME_CELL_CONTAINER);
			cellsContainer.transform.parent	= gameObject.transform;
			cellsContainer.transform.localPosition = Vector3.zero;
		}
		
		private void CreateTerrainCollider()
		{
			// A trigger covering the whole grid: with width 18 and height 10 it is 7.2 by 4 units,
			// and offsetting by half the size puts its bottom-left at the object's origin.
			BoxCollider2D boxCollider		= gameObject.AddComponent<BoxCollider2D>();
			boxCollider.size				= new Vector2(width * CELL_SCALE, height * CELL_SCALE);
			boxCollider.offset				= new Vector3(boxCollider.size.x / 2,boxCollider.size.y / 2);
			boxCollider.isTrigger			= true;
		}
		
		/// <summary>
		/// Reads the text asset if there is one, grows width and height to fit it, allocates data
		/// and cells, places the asset's rows at the top of the grid, then overwrites the rows
		/// below them.
		/// </summary>
		public void PopulateDataArray()
		{
			int		txtHeight 	= 0;
			int		txtWidth	= 0;
			
			StringReader reader = null;
			
			// With no asset, txtHeight and txtWidth stay 0, and the grid keeps the inspector
			// height and the default width.
			if (terrainData != null)
			{
				reader = new StringReader(terrainData.text);
				
				string info		= reader.ReadLine();
			
				if (info != null) 
				{
					var infos	= info.Split(';');
			
					// Height comes first, then width; int.Parse throws on a malformed header.
					txtHeight	= int.Parse(infos[0]);
					txtWidth	= int.Parse(infos[1]);
				}
			}
			
			height 			= (height < txtHeight) ? txtHeight : height;
			width			= (width < txtWidth) ? txtWidth : width;
		
			// One more node than cells in each direction, since a cell reads the nodes on both of
			// its sides.
			data			= new float[width + 1, height + 1];
			cells			= new Cell[width, height];

			if (reader != null)
			{
				string line;
				string[] values;
				
				while ((line = reader.ReadLine()) != null) 
				{
					values					= line.Split(',');
					int x					= int.Parse(values[0]);
					// Rows are shifted up by height - txtHeight so the asset's top meets the grid
					// top; e.g. with height 12 and txtHeight 10, asset y 3 lands on row 5.
					int y					= height - txtHeight + int.Parse(values[1]);
					data[x, y]				= float.Parse(values[2]);
				}
				
				reader.Dispose();
			}
			
			// Fills rows 0 through height - txtHeight inclusive (so asset row 0 is overwritten
			// too) with 100, except rows at height-1 or above, which get 50, meaning empty. With
			// no asset and height 10, rows 0 to 8 are solid and rows 9 and 10 are empty, so the
			// top row of cells starts dug out.
			for (int j = 0; j <= height - txtHeight; j++)
			{
				for (int k = 0; k <= width; k++)
				{
					if (j >= height - 1)
					{
						data[k, j]			= ISO_LEVEL;
					}
					else
					{
						data[k, j]			= ISO_VALUE_MAX;
					}
				}
			}
		}
		
		/// <summary>
		/// Creates every cell from its four surrounding nodes, gives it a game object, meshes it
		/// and builds its contour bricks.
		/// </summary>
		public void BuildEntireTerrain()
		{		
			for (int j = 0; j < height; j++)
			{
				for (int k = 0; k < width; k++)
				{
					Cell c					= new Cell();
					
					// Corner order is clockwise from top-left: [0] top-left, [1] top-right, [2]
					// bottom-right, [3] bottom-left.
					c.values[0]				= data[k, j + 1];
					c.values[1]				= data[k + 1, j + 1];
					c.values[2]				= data[k + 1, j];
					c.values[3]				= data[k, j];
					
					// Local position of the cell's bottom-left node, e.g. cell (3, 2) sits at
					// (1.2, 0.8).
					c.pos					= new Vector2(k * CELL_SCALE, (j) * CELL_SCALE);
					
					c.indexX				= k;
					c.indexY				= j;
					
					CreateCellGameObject(c);
	
					cells[k, j]				= c;
	
					// Null means the cell is fully empty or fully solid, and neither needs a
					// brick.
					var contours			= GetCellContours(c);
				
					if (contours != null)
					{
						BuildCellContour(c);
					}
				}
			}
		}
		
		/// <summary>
		/// For each of the cell's two contours, an active one gets a brick stretched from p1 to p2
		/// in the cell's local space, and an inactive one's brick goes back to the pool.
		/// </summary>
		private void BuildCellContour(Cell cell)
		{			
			for (int i = 0; i < cell.parts.Length; i++)
			{
				Contour c					= cell.parts[i];
				
				if (c.active)
				{
					Transform		t				= null;
					contourScale.x				= CELL_SCALE;
					contourScale.y				= COLLISION_THIKNESS;
					contourScale.z				= 0;
					
					// A contour without a brick takes the pool's first child, or clones a new
					// brick when the pool is empty.
					if (c.gO == null)
					{
						foreach (Transform bt in contoursContainer.transform)
						{
							t					= bt;
							break;
						}
					
						if (t == null)
						{
							t					= (Instantiate(brick.transform,Vector3.zero,Quaternion.identity) as Transform);
						}
						// Parented to the cell's object so its local position is measured from the
						// cell's bottom-left node.
						t.transform.parent				= cell.gO.transform;
				
						// Border records the owning cell so ShipDig can find the cell from a
						// collision with this brick.
						Border b						= t.GetComponent<Border>();
						b.cellX							= cell.indexX;
						b.cellY							= cell.indexY;
						
						c.gO							= t.gameObject;
					}
					else
					{
						t				= c.gO.transform;
					}

					// Length plus half the thickness; e.g. p1 (0.2, 0) to p2 (0, 0.2) gives 0.283
					// + 0.03 = 0.313.
					contourScale.x					= Vector3.Distance(c.p1, c.p2) + COLLISION_THIKNESS / 2;
		
					// The brick centre is the segment midpoint, p1 plus half of p2 - p1, which is
					// (0.1, 0.1) in the example above.
					contourPos.x					= c.p1.x;
					contourPos.y					= c.p1.y;
					
					contourPosOffset.x				= (c.p2.x - c.p1.x) / 2;
					contourPosOffset.y				= (c.p2.y - c.p1.y) / 2;
					
					contourPos						+= contourPosOffset;
					
					contourRot.z					= c.Angle();
					
					// NaN components are replaced with 0 before they reach the transform.
					if (float.IsNaN(contourRot.x))contourRot.x = 0;
					if (float.IsNaN(contourRot.y))contourRot.y = 0;
					if (float.IsNaN(contourRot.z))contourRot.z = 0;
					
					t.localScale					= contourScale;
					t.localEulerAngles				= contourRot;
					t.localPosition					= contourPos;
				}
				else
				{
					// The inactive contour's brick returns to the pool and the link is cleared, so
					// a later activation takes a fresh one.
					if (c.gO != null)
					{
						CollectCellContour(c.gO);
					}
					
					c.gO	= null;
				}
			}
		}
		
		float AlterCell(Cell cell, Vector3 relativePosition)
		{
			return AlterCell(cell, relativePosition, false);	
		}
		
		/// <summary>
		/// Lowers the four corners of cell (or, with refill, raises them to 100) and returns the
		/// total drop. Each corner within DIG_RADIUS of relativePosition gets distance / DIG_RADIUS
		/// * 100, applied only if that is below its current value; e.g. a corner 0.117 away becomes
		/// 20, adding 80 if it was 100. Each corner is shared by four cells, so a change is written
		/// into all of them and into data, and every changed cell is re-meshed. The cell needs
		/// neighbours on all sides, and callers keep it one cell from the edge.
		/// </summary>
		float AlterCell(Cell cell, Vector3 relativePosition, bool refill)
		{
			// Keys 1-9 cover the 3x3 neighbourhood: 1 is the cell, 2-4 the row above, 5 and 6 left
			// and right, 7-9 the row below. Dictionary.Add throws on a duplicate key, which is why
			// shared neighbours go through the ContainsKey checks below.
			Dictionary<int, Cell>	toRebuild				= new Dictionary<int, Cell>();
 
			int						x						= cell.indexX;
			int						y						= cell.indexY;
			
			float					disA	 				= -1;
			float					disB	 				= -1;
			float					disC	 				= -1;
			float					disD	 				= -1;
			
			// ce4, ce5 and ce6 are the row above, ce2 and ce3 are left and right, and ce7, ce8 and
			// ce9 are the row below.
			Cell					ce1						= cell;
			
			Cell 					ce4						= cells[x - 1, y + 1];		
			Cell 					ce5						= cells[x, y + 1];
			Cell 					ce6						= cells[x + 1, y + 1];
			
			Cell 					ce2						= cells[x - 1, y ];
			Cell 					ce3						= cells[x + 1, y];
			
			Cell 					ce7						= cells[x - 1, y - 1];
			Cell 					ce8						= cells[x, y - 1];
			Cell 					ce9						= cells[x + 1, y - 1];
			
			// Distances from the dig point to each corner; the z of relativePosition is dropped by
			// the Vector2 conversion.
			disA											= Vector2.Distance(relativePosition, new Vector2(ce1.pos.x					, ce1.pos.y + CELL_SCALE));
			disB											= Vector2.Distance(relativePosition, new Vector2(ce1.pos.x + CELL_SCALE		, ce1.pos.y + CELL_SCALE));
			disC											= Vector2.Distance(relativePosition, new Vector2(ce1.pos.x + CELL_SCALE		, ce1.pos.y));
			disD											= Vector2.Distance(relativePosition, new Vector2(ce1.pos.x					, ce1.pos.y));
			
			float			alteredValues					= 0;
			
			toRebuild.Add(1, ce1);
			
			// Closer corners get lower values: at half the radius, 0.2925, a corner gets exactly
			// 50, which already counts as empty.
			float			a								= (disA < DIG_RADIUS) ? disA / DIG_RADIUS * ISO_VALUE_MAX : ce1.values[0];
			float			b								= (disB < DIG_RADIUS) ? disB / DIG_RADIUS * ISO_VALUE_MAX : ce1.values[1];
			float			c								= (disC < DIG_RADIUS) ? disC / DIG_RADIUS * ISO_VALUE_MAX : ce1.values[2];
			float			d								= (disD < DIG_RADIUS) ? disD / DIG_RADIUS * ISO_VALUE_MAX : ce1.values[3];
			
			if (editMode)
			{
				// In edit mode the key state replaces the argument, so FingerDig with Shift held
				// refills.
				refill = Input.GetKey(KeyCode.LeftShift);
			}
			
			// Refill forces all four corners to 100 and, through the "|| refill" tests, rewrites
			// every shared corner; alteredValues then comes out zero or negative.
			if (refill)
			{
				a	= ISO_VALUE_MAX;
				b	= ISO_VALUE_MAX;
				c	= ISO_VALUE_MAX;
				d	= ISO_VALUE_MAX;
			}
			
			// The top-left corner is also ce4's bottom-right, ce5's bottom-left and ce2's
			// top-right.
			if (ce1.values[0] > a || refill)
			{
				alteredValues	+= ce1.values[0] - a;
				
				ce4.values[2]		= a;
				ce5.values[3]		= a;
				ce1.values[0]		= a;
				ce2.values[1]		= a;
	
				toRebuild.Add(2, ce4);
				toRebuild.Add(3, ce5);
				toRebuild.Add(5, ce2);
				
				data[x, y + 1]		= a;
			}
			// The top-right corner is also ce5's bottom-right, ce6's bottom-left and ce3's
			// top-left.
			if (ce1.values[1] > b || refill)
			{		
				alteredValues	+= ce1.values[1] - b;
				
				ce5.values[2]			= b;
				ce6.values[3]			= b;
				ce3.values[0]			= b;
				ce1.values[1]			= b;
				
				if(!toRebuild.ContainsKey(3))
				{
					toRebuild.Add(3, ce5);
				}
				toRebuild.Add(4, ce6);
				toRebuild.Add(6, ce3);
				
				data[x + 1, y + 1]		= b;
			}
			// The bottom-right corner is also ce3's bottom-left, ce9's top-left and ce8's
			// top-right.
			if (ce1.values[2] > c || refill)
			{
				alteredValues	+= ce1.values[2] - c;
				
				ce1.values[2]			= c;
				ce3.values[3]			= c;
				ce9.values[0]			= c;
				ce8.values[1]			= c;
				
				if(!toRebuild.ContainsKey(6))
				{
					toRebuild.Add(6, ce3);
				}
				toRebuild.Add(9, ce9);
				toRebuild.Add(8, ce8);

				data[x + 1, y]			= c;
			}
			// The bottom-left corner is also ce2's bottom-right, ce8's top-left and ce7's
			// top-right.
			if (ce1.values[3] > d || refill)
			{
				alteredValues	+= ce1.values[3] - d;
				
				ce2.values[2]			= d;
				ce1.values[3]			= d;
				ce8.values[0]			= d;
				ce7.values[1]			= d;
				
				if(!toRebuild.ContainsKey(5))
				{
					toRebuild.Add(5, ce2);
				}
				if(!toRebuild.ContainsKey(8))
				{
					toRebuild.Add(8, ce8);
				}
				
				toRebuild.Add(7, ce7);
				
				data[x, y]				= d;
			}
			
			// A cell that became empty lost its object in GetCellContours, and digging only lowers
			// values, so cell objects are recreated only on refill, before re-meshing.
			foreach (KeyValuePair<int, Cell> kvp in toRebuild)
			{
				if (refill)
				{
					DestroyCellGameObject(kvp.Value);
					CreateCellGameObject(kvp.Value);
				}
				
				var contours			= GetCellContours(kvp.Value);
			
				if (contours != null)
				{
					BuildCellContour(kvp.Value);
				}
			}
			
			return alteredValues;
		}
		
		/// <summary>
		/// Gives the cell a game object named after its pos and placed there under the cells
		/// container, with a new dynamic mesh drawn with the shared material on the "Diggable Zone"
		/// sorting layer at order 10.
		/// </summary>
		private void CreateCellGameObject(Cell ce)
		{
			GameObject cO				=  new GameObject(ce.pos.x + ";" + ce.pos.y);
			cO.transform.parent			= cellsContainer.transform;
			cO.transform.localPosition	= new Vector3(ce.pos.x, ce.pos.y, 0);
			
			ce.mesh						= new Mesh();
			// MarkDynamic tells Unity the mesh will be rewritten often, as it is on each dig.
			ce.mesh.MarkDynamic();
			ce.mesh.Optimize();
			
			ce.gO						= cO;
			
			MeshFilter		mF			= cO.AddComponent<MeshFilter>();
			mF.sharedMesh				= ce.mesh;
			
			MeshRenderer	mR			= cO.AddComponent<MeshRenderer>();
			mR.sortingOrder				= 10;
			mR.sharedMaterial			= material;
			mR.sortingLayerName			= "Diggable Zone";
			
		}
		
		/// <summary>
		/// Bricks are returned to the pool before the cell object is destroyed, since as its
		/// children they would be destroyed with it. Resetting parts to two nulls makes
		/// GetCellContours create new Contour objects next time.
		/// </summary>
		private void DestroyCellGameObject(Cell ce)
		{
			// CreateCellGameObject must run before this cell is meshed again, since the mesh
			// reference is dropped here.
			ce.mesh		= null;
			
			if (ce.parts != null)
			{
				if (ce.parts[0] != null)
				if (ce.parts[0].gO != null)
				{
					CollectCellContour(ce.parts[0].gO);
				}
				if (ce.parts[1] != null)
				if (ce.parts[1].gO != null)
				{
					CollectCellContour(ce.parts[1].gO);
				}
				
				ce.parts	= new Contour[2];
			}
			
			Destroy(ce.gO);
		}
		
		/// <summary>
		/// Classifies the cell by which corners are above ISO_LEVEL, builds a mesh of the solid
		/// area and sets up to two iso-line segments. Returns null for fully empty cells (after
		/// destroying their object) and for fully solid ones. Otherwise returns the two contours
		/// and also stores them in ce.parts. Existing Contour objects are reused so they keep their
		/// bricks.
		/// </summary>
		private Contour [] GetCellContours(Cell ce)
		{
			Contour[] 		contours 		= new Contour[2];
			Contour			part			= ((ce.parts[0] != null) ? ce.parts[0] : new Contour());
			Contour			part2			= ((ce.parts[1] != null) ? ce.parts[1] : new Contour());
			
			// Endpoints start at the cell's bottom-left; each case sets only the coordinates that
			// differ from 0.
			part.p1.x						= 0f;
			part2.p1.x						= 0f;
			part.p1.y						= 0f;
			part2.p1.y						= 0f;
			
			part.p2.x						= 0f;
			part2.p2.x						= 0f;
			part.p2.y						= 0f;
			part2.p2.y						= 0f;
						
			vertices.Clear();
			triangles.Clear();
			uvs.Clear();
			
			// E.g. cell (9, 4) with width 18 and texThreshold 8 gets a base UV of (0.5, 0.5).
			baseUVCoords.x					= texRatioX * ce.pos.x / CELL_SCALE;
			baseUVCoords.y					= texRatioY * ce.pos.y / CELL_SCALE;
			
			string binaryCodeBivalue		= string.Empty;
			
			// Bits from top-left to bottom-left weigh 8, 4, 2 and 1; e.g. only top-right and
			// bottom-left solid gives "0101", code 5.
			binaryCodeBivalue				+= ((ce.values[0] > ISO_LEVEL) ? 1 : 0);
			binaryCodeBivalue				+= ((ce.values[1] > ISO_LEVEL) ? 1 : 0);
			binaryCodeBivalue				+= ((ce.values[2] > ISO_LEVEL) ? 1 : 0);
			binaryCodeBivalue				+= ((ce.values[3] > ISO_LEVEL) ? 1 : 0);
			

			
			int 		code				= System.Convert.ToInt32(binaryCodeBivalue, 2);
			
			// Codes 5 and 10 have two diagonal solid corners. When the cell's central value is not
			// above the iso level the corners are kept apart as two triangles (21 and 22);
			// otherwise they are joined across the middle (5 and 10).
			if (code.Equals(5) && ce.CentralValue <= ISO_LEVEL)
			{
				code				=	21;	
			}
			else if (code.Equals(10) && ce.CentralValue <= ISO_LEVEL)
			{
				code				=	22;	
			}
	
			switch (code)
			{
				// Nothing is solid, so the cell's object and bricks are removed.
				case 0:
					DestroyCellGameObject(ce);
			
					return null;
				// Code 1, bottom-left solid: a triangle from the bottom-left node to the crossings
				// on the bottom and left edges. InterpolateValues measures from its first
				// argument's corner, e.g. values 100 and 0 give 0.2, the edge midpoint.
				case 1:
					part.active					= true;
					part2.active				= false;
					
					part.p1.x					= InterpolateValues(ce.values[3],ce.values[2]);
					part.p2.y					= InterpolateValues(ce.values[3],ce.values[0]);
					
					vertices.Add(new Vector3(part.p1.x, part.p1.y, COLLISION_DEPTH));
					vertices.Add(new Vector3(0, 0, 0));
					vertices.Add(new Vector3(part.p2.x, part.p2.y, COLLISION_DEPTH));
					
					triangles.Add(0);
					triangles.Add(1);
					triangles.Add(2);
					
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX * part.p1.x / CELL_SCALE, baseUVCoords.y));
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y));
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y + texRatioY * part.p2.y / CELL_SCALE));
				break;
				// Code 2: a triangle at the bottom-right corner; the bottom-edge crossing is
				// measured back from the right side.
				case 2:
					part.active					= true;
					part2.active				= false;
					
					part.p1.x					= CELL_SCALE;
					part.p1.y					= InterpolateValues(ce.values[2],ce.values[1]);
					part.p2.x 					= CELL_SCALE - InterpolateValues(ce.values[2],ce.values[3]);
					
					vertices.Add(new Vector3(part.p1.x, part.p1.y, COLLISION_DEPTH));
					vertices.Add(new Vector3(CELL_SCALE, 0, 0));
					vertices.Add(new Vector3(part.p2.x, part.p2.y, COLLISION_DEPTH));
					
					triangles.Add(0);
					triangles.Add(1);
					triangles.Add(2);
					
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y + texRatioY * part.p1.y / CELL_SCALE));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX * part.p2.x / CELL_SCALE, baseUVCoords.y));
				break;
				// Code 3: the bottom half, a quad split into two triangles between the right-edge
				// and left-edge crossings.
				case 3:
					part.active					= true;
					part2.active				= false;
					
					part.p1.x 					= CELL_SCALE;
					part.p1.y 					= InterpolateValues(ce.values[2], ce.values[1]);
					part.p2.y 					= InterpolateValues(ce.values[3], ce.values[0]);
					
					vertices.Add(new Vector3(part.p1.x, part.p1.y, COLLISION_DEPTH));
					vertices.Add(new Vector3(CELL_SCALE, 0, 0));
					vertices.Add(new Vector3(0, 0, 0));
					vertices.Add(new Vector3(part.p2.x, part.p2.y, COLLISION_DEPTH));
					
					triangles.Add(0);
					triangles.Add(1);
					triangles.Add(2);
					
					triangles.Add(0);
					triangles.Add(2);
					triangles.Add(3);
					
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y + texRatioY * part.p1.y / CELL_SCALE));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y));
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y));
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y + texRatioY * part.p2.y / CELL_SCALE));
					
				break;
				// Code 4: a triangle at the top-right corner.
				case 4:
					part.active					= true;
					part2.active				= false;
					
					part.p1.x 					= CELL_SCALE - InterpolateValues(ce.values[1], ce.values[0]);
					part.p1.y 					= CELL_SCALE;
					part.p2.x 					= CELL_SCALE;
					part.p2.y 					= CELL_SCALE - InterpolateValues(ce.values[1], ce.values[2]);
					
					vertices.Add(new Vector3(part.p1.x, part.p1.y, COLLISION_DEPTH));
					vertices.Add(new Vector3(CELL_SCALE, CELL_SCALE, 0));
					vertices.Add(new Vector3(part.p2.x, part.p2.y, COLLISION_DEPTH));
					
					triangles.Add(0);
					triangles.Add(1);
					triangles.Add(2);
					
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX * part.p1.x / CELL_SCALE, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y + texRatioY * part.p2.y / CELL_SCALE));
				break;
				// Code 5 joined: a six-sided band from the top-right to the bottom-left corner
				// across the centre, made of four triangles.
				case 5:
					part.active					= true;
				
					part.p1.x 					= CELL_SCALE - InterpolateValues(ce.values[1], ce.values[0]);
					part.p1.y 					= CELL_SCALE;

					part.p2.y 					= InterpolateValues(ce.values[3],ce.values[0]);
					
					part2.active				= true;
					
					part2.p1.x 					= CELL_SCALE;
					part2.p1.y 					= CELL_SCALE - InterpolateValues(ce.values[1],ce.values[2]);
					part2.p2.x 					= InterpolateValues(ce.values[3],ce.values[2]);
					
					vertices.Add(new Vector3(part.p1.x, part.p1.y, COLLISION_DEPTH));
					vertices.Add(new Vector3(CELL_SCALE, CELL_SCALE, 0));
					
					vertices.Add(new Vector3(part2.p1.x, part2.p1.y, COLLISION_DEPTH));
					vertices.Add(new Vector3(part2.p2.x, part2.p2.y, COLLISION_DEPTH));
					
					
					vertices.Add(new Vector3(0, 0, 0));
					vertices.Add(new Vector3(part.p2.x, part.p2.y, COLLISION_DEPTH));
					
					triangles.Add(0);
					triangles.Add(1);
					triangles.Add(2);
					
					triangles.Add(0);
					triangles.Add(2);
					triangles.Add(3);
					
					triangles.Add(0);
					triangles.Add(3);
					triangles.Add(5);
					
					triangles.Add(3);
					triangles.Add(4);
					triangles.Add(5);
					
					
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX * part.p1.x / CELL_SCALE, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y + texRatioY * part2.p1.y / CELL_SCALE));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX * part2.p2.x / CELL_SCALE, baseUVCoords.y));
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y));
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y + texRatioY * part.p2.y / CELL_SCALE));
					
				break;
				// Code 6: the right half.
				case 6:
					part.active					= true;
					part2.active				= false;
					
					part.p1.x 					= CELL_SCALE - InterpolateValues(ce.values[1], ce.values[0]);
					part.p1.y 					= CELL_SCALE;
					part.p2.x 					= CELL_SCALE - InterpolateValues(ce.values[2], ce.values[3]);
					
					
					vertices.Add(new Vector3(part.p1.x, part.p1.y, COLLISION_DEPTH));
					vertices.Add(new Vector3(CELL_SCALE, CELL_SCALE, 0));
					vertices.Add(new Vector3(CELL_SCALE, 0, 0));
					vertices.Add(new Vector3(part.p2.x, part.p2.y, COLLISION_DEPTH));
					
					triangles.Add(0);
					triangles.Add(1);
					triangles.Add(2);
					
					triangles.Add(3);
					triangles.Add(0);
					triangles.Add(2);
					
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX * part.p1.x / CELL_SCALE, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX * part.p2.x / CELL_SCALE, baseUVCoords.y));
				break;
				// Code 7: everything but the top-left corner, as a pentagon of three triangles.
				case 7:
					part.active					= true;
					part2.active				= false;
					
					part.p1.x 					= CELL_SCALE - InterpolateValues(ce.values[1], ce.values[0]);
					part.p1.y 					= CELL_SCALE;
					part.p2.y 					= InterpolateValues(ce.values[3], ce.values[0]);

					
					vertices.Add(new Vector3(part.p1.x, part.p1.y, COLLISION_DEPTH));
					vertices.Add(new Vector3(CELL_SCALE, CELL_SCALE, 0));
					vertices.Add(new Vector3(CELL_SCALE, 0, 0));
					vertices.Add(new Vector3(0, 0, 0));
					vertices.Add(new Vector3(part.p2.x, part.p2.y, COLLISION_DEPTH));
					
					triangles.Add(0);
					triangles.Add(1);
					triangles.Add(2);
					
					triangles.Add(0);
					triangles.Add(2);
					triangles.Add(4);
					
					triangles.Add(2);
					triangles.Add(3);
					triangles.Add(4);
					
					
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX * part.p1.x / CELL_SCALE, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y));
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y));
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y + texRatioY * part.p2.y / CELL_SCALE));
				break;
				// Code 8: a triangle at the top-left corner.
				case 8:
					part.active					= true;
					part2.active				= false;
					
					part.p1.x 					= InterpolateValues(ce.values[0],ce.values[1]);
					part.p1.y 					= CELL_SCALE;
					part.p2.y 					= CELL_SCALE - InterpolateValues(ce.values[0],ce.values[3]);
					
					vertices.Add(new Vector3(0, CELL_SCALE, 0));
					vertices.Add(new Vector3(part.p1.x, part.p1.y, COLLISION_DEPTH));
					vertices.Add(new Vector3(part.p2.x, part.p2.y, COLLISION_DEPTH));
					
					triangles.Add(0);
					triangles.Add(1);
					triangles.Add(2);
					
					
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX * part.p1.x / CELL_SCALE, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y + texRatioY * part.p2.y / CELL_SCALE));
					
				break;
				// Code 9: the left half.
				case 9:
					part.active					= true;
					
					part.p1.x 					= InterpolateValues(ce.values[0],ce.values[1]);
					part.p1.y 					= CELL_SCALE;
					part.p2.x 					= InterpolateValues(ce.values[3],ce.values[2]);
					
					vertices.Add(new Vector3(0, CELL_SCALE, 0));
					vertices.Add(new Vector3(part.p1.x, part.p1.y, COLLISION_DEPTH));
					vertices.Add(new Vector3(part.p2.x, part.p2.y, COLLISION_DEPTH));
					vertices.Add(new Vector3(0, 0, 0));
					
					triangles.Add(0);
					triangles.Add(1);
					triangles.Add(2);
					
					triangles.Add(2);
					triangles.Add(3);
					triangles.Add(0);

					
					
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX * part.p1.x / CELL_SCALE, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX * part.p2.x / CELL_SCALE, baseUVCoords.y));
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y));
				break;
				// Code 10 joined: a band from the top-left to the bottom-right corner.
				case 10:
					part.active					= true;
					
					part.p1.x 					= InterpolateValues(ce.values[0],ce.values[1]);
					part.p1.y 					= CELL_SCALE;
					part.p2.x 					= CELL_SCALE;
					part.p2.y 					= InterpolateValues(ce.values[2], ce.values[1]);
					
					part2.active				= true;

					part2.p1.x 					= CELL_SCALE - InterpolateValues(ce.values[2], ce.values[3]) ;
					part2.p2.y 					= CELL_SCALE - InterpolateValues(ce.values[0], ce.values[3]);
					
					vertices.Add(new Vector3(0, CELL_SCALE, 0));
					
					vertices.Add(new Vector3(part.p1.x, part.p1.y, COLLISION_DEPTH));
					vertices.Add(new Vector3(part.p2.x, part.p2.y, COLLISION_DEPTH));
					
					vertices.Add(new Vector3(CELL_SCALE, 0, 0));
					
					vertices.Add(new Vector3(part2.p1.x, part2.p1.y, COLLISION_DEPTH));
					vertices.Add(new Vector3(part2.p2.x, part2.p2.y, COLLISION_DEPTH));
					
					triangles.Add(0);
					triangles.Add(1);
					triangles.Add(5);
					
					
					triangles.Add(1);
					triangles.Add(2);
					triangles.Add(5);
					
					triangles.Add(2);
					triangles.Add(4);
					triangles.Add(5);
					
					triangles.Add(2);
					triangles.Add(3);
					triangles.Add(4);
					
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX * part.p1.x / CELL_SCALE, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y + texRatioY * part.p2.y / CELL_SCALE));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y ));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX * part2.p1.x / CELL_SCALE, baseUVCoords.y));
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y + texRatioY * part2.p2.y / CELL_SCALE));
					
				break;
				// Code 11: everything but the top-right corner.
				case 11:
					part.active					= true;
					part2.active				= false;
					
					part.p1.x 					= InterpolateValues(ce.values[0],ce.values[1]);
					part.p1.y 					= CELL_SCALE;
					part.p2.x 					= CELL_SCALE;
					part.p2.y 					= InterpolateValues(ce.values[2], ce.values[1]);
					
					vertices.Add(new Vector3(0, CELL_SCALE, 0));
					
					vertices.Add(new Vector3(part.p1.x, part.p1.y, COLLISION_DEPTH));
					vertices.Add(new Vector3(part.p2.x, part.p2.y, COLLISION_DEPTH));
					
					vertices.Add(new Vector3(CELL_SCALE, 0, 0));
					vertices.Add(new Vector3(0, 0, 0));

					triangles.Add(0);
					triangles.Add(1);
					triangles.Add(4);
					
					triangles.Add(1);
					triangles.Add(2);
					triangles.Add(4);
					
					triangles.Add(2);
					triangles.Add(3);
					triangles.Add(4);
					
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX * part.p1.x / CELL_SCALE, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y + texRatioY * part.p2.y / CELL_SCALE));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y ));
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y ));
				break;
				// Code 12: the top half.
				case 12:
					part.active					= true;
					part2.active				= false;

					part.p1.x 					= CELL_SCALE;
					part.p1.y	 				= CELL_SCALE - InterpolateValues(ce.values[1],ce.values[2]);
					part.p2.y 					= CELL_SCALE - InterpolateValues(ce.values[0],ce.values[3]);
					
					vertices.Add(new Vector3(0, CELL_SCALE, 0));
					vertices.Add(new Vector3(CELL_SCALE, CELL_SCALE, 0));
					vertices.Add(new Vector3(part.p1.x, part.p1.y, COLLISION_DEPTH));
					vertices.Add(new Vector3(part.p2.x, part.p2.y, COLLISION_DEPTH));
					
					triangles.Add(0);
					triangles.Add(1);
					triangles.Add(2);
					
					triangles.Add(2);
					triangles.Add(3);
					triangles.Add(0);
					
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y + texRatioY * part.p1.y / CELL_SCALE));
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y + texRatioY * part.p2.y / CELL_SCALE));
				break;
				// Code 13: everything but the bottom-right corner.
				case 13:
					part.active					= true;
					part2.active				= false;

					part.p1.x 					= CELL_SCALE;
					part.p1.y	 				= CELL_SCALE - InterpolateValues(ce.values[1],ce.values[2]);
					part.p2.x 					= InterpolateValues(ce.values[3],ce.values[2]);
					
					vertices.Add(new Vector3(0, CELL_SCALE, 0));
					vertices.Add(new Vector3(CELL_SCALE, CELL_SCALE, 0));
					vertices.Add(new Vector3(part.p1.x, part.p1.y, COLLISION_DEPTH));
					vertices.Add(new Vector3(part.p2.x, part.p2.y, COLLISION_DEPTH));
					
					vertices.Add(new Vector3( 0, 0, 0));
					
					triangles.Add(0);
					triangles.Add(1);
					triangles.Add(2);
					
					triangles.Add(2);
					triangles.Add(3);
					triangles.Add(0);
					
					triangles.Add(0);
					triangles.Add(3);
					triangles.Add(4);
					
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y + texRatioY));
					
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y + texRatioY * part.p1.y / CELL_SCALE));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX * part.p2.x / CELL_SCALE, baseUVCoords.y));
					
					
					
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y));
				break;
				// Code 14: everything but the bottom-left corner.
				case 14:
					part.active					= true;
					part2.active				= false;
						
					part.p1.x					= CELL_SCALE - InterpolateValues(ce.values[2],ce.values[3]);
					part.p2.y					= CELL_SCALE - InterpolateValues(ce.values[0],ce.values[3]);
					
					vertices.Add(new Vector3(0, CELL_SCALE, 0));
					vertices.Add(new Vector3(CELL_SCALE, CELL_SCALE, 0));
					vertices.Add(new Vector3(CELL_SCALE, 0, 0));
					vertices.Add(new Vector3(part.p1.x, part.p1.y, COLLISION_DEPTH));
					vertices.Add(new Vector3(part.p2.x, part.p2.y, COLLISION_DEPTH));
					
					triangles.Add(0);
					triangles.Add(1);
					triangles.Add(2);
		
					triangles.Add(2);
					triangles.Add(3);
					triangles.Add(0);
					
					triangles.Add(0);
					triangles.Add(3);
					triangles.Add(4);
					
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX * part.p1.x / CELL_SCALE, baseUVCoords.y));
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y + texRatioY * part.p2.y / CELL_SCALE));
				break;
				// Fully solid: a plain quad with no iso line, so no contours are returned.
				case 15:
					vertices.Add(new Vector3(0, CELL_SCALE, 0));
					vertices.Add(new Vector3(CELL_SCALE, CELL_SCALE, 0));
					vertices.Add(new Vector3(CELL_SCALE, 0, 0));
					vertices.Add(new Vector3(0, 0, 0));
					

					triangles.Add(0);
					triangles.Add(1);
					triangles.Add(2);
		
					triangles.Add(0);
					triangles.Add(2);
					triangles.Add(3);
					
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y));
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y ));
					
					RebuildCellMesh(ce,vertices,triangles,uvs);
				
					return null;
				// Code 21, split diagonal: separate triangles at the top-right and bottom-left
				// corners.
				case 21:
					part.active					= true;
					
					part.p1.x					= CELL_SCALE - InterpolateValues(ce.values[1],ce.values[0]);
					part.p1.y					= CELL_SCALE;
					part.p2.x					= CELL_SCALE;
					part.p2.y					= CELL_SCALE - InterpolateValues(ce.values[1],ce.values[2]);

					part2.active				= true;
					
					part2.p1.x					= InterpolateValues(ce.values[3],ce.values[2]);
					part2.p2.y					= InterpolateValues(ce.values[3],ce.values[0]);
					
					vertices.Add(new Vector3(part.p1.x, part.p1.y, COLLISION_DEPTH));
					vertices.Add(new Vector3(CELL_SCALE, CELL_SCALE, 0));
					vertices.Add(new Vector3(part.p2.x, part.p2.y, COLLISION_DEPTH));
					
					vertices.Add(new Vector3(part2.p1.x, part2.p1.y, COLLISION_DEPTH));
					vertices.Add(new Vector3(0, 0, 0));
					vertices.Add(new Vector3(part2.p2.x, part2.p2.y, COLLISION_DEPTH));
					
					triangles.Add(0);
					triangles.Add(1);
					triangles.Add(2);
					
					triangles.Add(3);
					triangles.Add(4);
					triangles.Add(5);

					
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX * part.p1.x / CELL_SCALE, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y + texRatioY * part.p2.y / CELL_SCALE));
					
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX * part2.p1.x / CELL_SCALE, baseUVCoords.y));
					uvs.Add(new Vector2(baseUVCoords.x , baseUVCoords.y));
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y + texRatioY * part2.p2.y / CELL_SCALE));
				break;
				// Code 22, split diagonal: separate triangles at the top-left and bottom-right
				// corners.
				case 22:
					part.active					= true;

					part.p1.x 					= InterpolateValues(ce.values[0],ce.values[1]);
					part.p1.y				 	= CELL_SCALE;
					part.p2.y					= CELL_SCALE - InterpolateValues(ce.values[0],ce.values[3]);
					
					part2.active				= true;
					
					part2.p1.x 					= CELL_SCALE;
					part2.p1.y					= InterpolateValues(ce.values[2],ce.values[1]);
					part2.p2.x 					= CELL_SCALE - InterpolateValues(ce.values[2],ce.values[3]);
					
					vertices.Add(new Vector3(0, CELL_SCALE, 0));
					vertices.Add(new Vector3(part.p1.x, part.p1.y, COLLISION_DEPTH));
					vertices.Add(new Vector3(part2.p1.x, part2.p1.y, COLLISION_DEPTH));
					vertices.Add(new Vector3(CELL_SCALE, 0, 0));
					vertices.Add(new Vector3(part2.p2.x, part2.p2.y, COLLISION_DEPTH));
					vertices.Add(new Vector3(part.p2.x, part.p2.y, COLLISION_DEPTH));
					
					triangles.Add(0);
					triangles.Add(1);
					triangles.Add(5);
					
					triangles.Add(2);
					triangles.Add(3);
					triangles.Add(4);
		
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX * part.p1.x / CELL_SCALE, baseUVCoords.y + texRatioY));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y + texRatioY * part2.p1.y / CELL_SCALE));
					
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX, baseUVCoords.y));
					uvs.Add(new Vector2(baseUVCoords.x + texRatioX * part2.p2.x / CELL_SCALE, baseUVCoords.y));
					uvs.Add(new Vector2(baseUVCoords.x, baseUVCoords.y + texRatioY * part.p2.y / CELL_SCALE));
					
				break;
			}
			
			// Vertices and uvs hold one entry per vertex in the same order, and triangles index
			// into them.
			RebuildCellMesh(ce,vertices,triangles,uvs);
			
			contours[0]					= part;
			contours[1]					= part2;
			
			ce.parts					= contours;
			
			return contours;
		}
		
		/// <summary>
		/// Clearing first lets the new vertex array be shorter than the old triangles' indices;
		/// normals and bounds are recomputed because the shape changed.
		/// </summary>
		private void RebuildCellMesh(Cell ce, ArrayList vertices, ArrayList triangles, ArrayList uvs)
		{
			ce.mesh.Clear();
			ce.mesh.vertices			= (Vector3[])vertices.ToArray(typeof(Vector3));	
			ce.mesh.triangles			= (int[])triangles.ToArray(typeof(int));			
			ce.mesh.uv					= (Vector2[])uvs.ToArray(typeof(Vector2));	
			ce.mesh.RecalculateNormals();
			ce.mesh.RecalculateBounds();
			
			ce.mesh.Optimize();
		}
		
		/// <summary>
		/// Distance from the highValue corner to the iso crossing along an edge of length
		/// CELL_SCALE: abs(50 - high) / abs(high - low) * 0.4. E.g. 100 and 40 give 50/60 * 0.4 =
		/// 0.333. Callers pass one corner above 50 and one at or below it, so the two values differ
		/// and the divisor is never 0.
		/// </summary>
		private float InterpolateValues(float highValue, float lowValue)
		{
			float distanceToIso			= Mathf.Abs(ISO_LEVEL - highValue);
			float distanceBetween		= Mathf.Abs(highValue - lowValue);
		
			return (distanceToIso /distanceBetween) * CELL_SCALE;
		}
		
		/// <summary>
		/// Parks a brick in the pool under the collector, where BuildCellContour can take it again.
		/// </summary>
		public void CollectCellContour(GameObject contour)
		{
			contour.transform.parent			= contoursContainer.transform;
			contour.transform.localPosition		= Vector3.zero;
		}
		
		/// <summary>
		/// Digs at a world point and returns how much corner value was removed, or 0 when the point
		/// is off the grid or within one cell of its edge.
		/// </summary>
		public float FingerDig(float worldX, float worldY)
		{
			Cell cell				= GetCellAtWorldCoords(worldX, worldY, true);
			
			// Only the terrain's position is subtracted, giving the dig point in the same units as
			// cell pos.
			return (cell != null) ? AlterCell(cell, new Vector3(worldX, worldY) - transform.position) : 0;
		}
		
		/// <summary>
		/// Digs at the ship position in the cell recorded on the brick that was hit; objects
		/// without a Border are ignored.
		/// </summary>
		public void ShipDig(GameObject border, Vector3 shipPosition)
		{
			Border borderC		= border.GetComponent<Border>();
		
			if (borderC != null)
			{
				Vector3 digPos    = shipPosition - transform.position;
			
				int x	= borderC.cellX;
				int y	= borderC.cellY;
		
				// Keeps AlterCell's neighbour lookups in range; the row check also excludes row 1.
				if (x > 0 && x < width - 1 && y > 1 && y < height - 1)
				{
					AlterCell(cells[borderC.cellX, borderC.cellY], digPos);
				}
			}
		}
		
		/// <summary>
		/// Raises the four corners of the cell under the point back to 100 and rebuilds that cell
		/// and its neighbours.
		/// </summary>
		public void RefillAt(float worldX, float worldY)
		{
			Cell cell				= GetCellAtWorldCoords(worldX, worldY, true);
			
			if (cell != null)
			{
				AlterCell(cell, new Vector3(worldX, worldY) - transform.position, true);
			}
		}
		
		/// <summary>
		/// True when the grid node nearest the point is at or below the iso level; points off the
		/// grid or near its edge count as dug.
		/// </summary>
		public bool IsDiggedAt(float worldX, float worldY)
		{
			Cell cell				= GetCellAtWorldCoords(worldX, worldY, false);
			
			// values[3] of the rounded cell is the node at the rounded coordinates.
			return (cell != null) ? cell.values[3] < ISO_LEVEL : true;
		}
		
		/// <summary>
		/// Converts a world point to cell indices; e.g. with the terrain at 0, x 2.1 gives ratio
		/// 5.25 and column 5 whether floored or rounded. Points with a ratio at or below 1, or at
		/// or above width-1 (height-1 for rows), return null, keeping a one-cell margin so
		/// neighbours exist. bottomLeft picks the cell containing the point; otherwise the cell
		/// whose bottom-left node is nearest, e.g. ratio 5.6 gives 6.
		/// </summary>
		private Cell GetCellAtWorldCoords(float worldX, float worldY, bool bottomLeft)
		{
			float ratioX			= (worldX - transform.position.x) / CELL_SCALE; 
			float ratioY			= (worldY - transform.position.y) / CELL_SCALE; 
			
			if (ratioX > 1 && ratioX < width - 1 && ratioY > 1 && ratioY < height - 1)
			{
				Cell cell	= null;
				
				if (bottomLeft)
				{
					cell	= cells[Mathf.FloorToInt(ratioX), Mathf.FloorToInt(ratioY)];
				}
				else
				{
					cell	= cells[Mathf.RoundToInt(ratioX), Mathf.RoundToInt(ratioY)];
				}
				
				return cell;
			}
		
			return null;
		}
	}
}
