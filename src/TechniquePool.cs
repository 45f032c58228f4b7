/*
 * Pools textured quads, each stored as six triangle-list vertices, in fixed arrays of 600 quads,
 * and adds a new array when the last one is full. Acquire appends at the end. Release fills the
 * gap by moving the last quad into it and updating that quad's PoolQuad index, so live quads stay
 * packed from the start. Packing lets Draw issue one DrawUserPrimitives call per array.
 * ApplyTechnique runs the stored delegate on the renderer.
 */
using System;
using Microsoft.Xna.Framework;
using Microsoft.Xna.Framework.Graphics;
using Framework;
using Framework.Graphics;

namespace Gravity {
	public class TechniquePool
	{
		public delegate void Technique( IRender renderer );
		private const int kVertsPerEntry = 6;
		/// <summary>
		/// This size is counted in vertices: 600 quads × 6 = 3600.
		/// </summary>
		private const int kMaxPoolSize = 600 * kVertsPerEntry;

		protected Technique mTechnique;
		protected System.Collections.Generic.List<VertexPositionColorTexture[]> mQuadListCollection;
		protected System.Collections.Generic.List<PoolQuad[]> mQuadRefs;
		private int mMax;
		/// <summary>
		/// Index is the offset of the quad's first vertex, not a quad number; the fifth quad has
		/// Index 24. A handle's Index can change when another quad is released.
		/// </summary>
		public class PoolQuad {
			public int Index;
			public TechniquePool Pool;
			public Vector2 Position { get { return Pool.GetPosition(Index); } }
			public Color Color { get { return Pool.GetColor(Index); } set { Pool.SetColor(Index, value); } }
			public Vector3 VertexTopLeft { get { return Pool.GetVertex(Index, 0); } set { Pool.SetVertex(Index, 0, value); } }
			/// <summary>
			/// Top-right is stored at vertices 1 and 5, and bottom-left at 2 and 4. The triangles
			/// (0,1,2) and (3,4,5) share that diagonal, so both copies must be set together.
			/// </summary>
			public Vector3 VertexTopRight { get { return Pool.GetVertex(Index, 1); } set { Pool.SetVertex(Index, 1, value); Pool.SetVertex(Index, 5, value); } }
			public Vector3 VertexBottomLeft { get { return Pool.GetVertex(Index, 2); } set { Pool.SetVertex(Index, 2, value); Pool.SetVertex(Index, 4, value); } }
			public Vector3 VertexBottomRight { get { return Pool.GetVertex(Index, 3); } set { Pool.SetVertex(Index, 3, value); } }
			public PoolQuad( int index, TechniquePool parent ) {
				Index = index;
				Pool = parent;
			}
			
			//MAGIC NUMBERS
			static Vector3 defaultTopLeft = new Vector3( -1.0f, 1.0f, 0.0f );
			static Vector3 defaultTopRight = new Vector3(  1.0f, 1.0f, 0.0f );
			static Vector3 defaultBottomLeft  = new Vector3( -1.0f,-1.0f, 0.0f );
			static Vector3 defaultBottomRight = new Vector3(  1.0f,-1.0f, 0.0f );
			/// <summary>
			/// Bake transforms the corners of the square from −1 to 1 by m, then adds the layer
			/// value to z.
			/// </summary>
			public void Bake(Matrix m, float layer) {
				Vector3 layerOffset = new Vector3(0.0f, 0.0f, layer);
				VertexTopLeft = Vector3.Transform(defaultTopLeft, m) + layerOffset;
				VertexTopRight = Vector3.Transform(defaultTopRight, m) + layerOffset;
				VertexBottomLeft = Vector3.Transform(defaultBottomLeft, m) + layerOffset;
				VertexBottomRight = Vector3.Transform(defaultBottomRight, m) + layerOffset;
			}
			/// <summary>
			/// After release, Index is −1 but Pool is kept. A second Destroy therefore passes −1 to
			/// Release, which throws.
			/// </summary>
			public void Destroy() {
				if (Pool != null) {
					Pool.Release(Index);
					Index = -1;
				}
			}
		}

		public TechniquePool( Technique technique )
		{
			mTechnique = technique;
			Clear();
		}
		/// <summary>
		/// Clear drops all arrays and resets the count without updating existing PoolQuad handles.
		/// </summary>
		public void Clear()
		{
			mQuadListCollection = new System.Collections.Generic.List<VertexPositionColorTexture[]>();
			mQuadRefs = new System.Collections.Generic.List<PoolQuad[]>();
			mMax = 0;
		}
		private int GetListIndex( int index )
		{
			return index/kMaxPoolSize;
		}
		private int GetInnerIndex( int index )
		{
			return index % kMaxPoolSize;
		}
		/// <summary>
		/// The new quad's vertex offset is mMax·6. Example: with 600 live quads the offset is 3600,
		/// which maps to array 1, slot 0, so a new array is added. Because mMax grows by one each
		/// time, at most one array is ever added per call.
		/// </summary>
		public PoolQuad Acquire()
		{
			int adjustedVerts = mMax * kVertsPerEntry;
			
			int listIndex = GetListIndex(adjustedVerts);

			if ( mQuadListCollection.Count <= listIndex ) {
				mQuadListCollection.Add(new VertexPositionColorTexture[kMaxPoolSize]);
				mQuadRefs.Add(new PoolQuad[kMaxPoolSize/kVertsPerEntry]);
			}
			
			var verts = mQuadListCollection[listIndex];
			int innerIndex = GetInnerIndex(adjustedVerts);
			
			PoolQuad q = new PoolQuad( adjustedVerts, this );
			// The six vertices are reset, and their texture coordinates follow the same corner
			// duplication as the vertex setters.
			for (int i = 0; i < kVertsPerEntry; i++ ) { verts[innerIndex + i] = default(VertexPositionColorTexture); }
			verts[ innerIndex + 0 ].TextureCoordinate = new Vector2( 0, 0 );
			verts[ innerIndex + 1 ].TextureCoordinate = new Vector2( 1, 0 );
			verts[ innerIndex + 5 ].TextureCoordinate = new Vector2( 1, 0 );
			verts[ innerIndex + 2 ].TextureCoordinate = new Vector2( 0, 1 );
			verts[ innerIndex + 4 ].TextureCoordinate = new Vector2( 0, 1 );
			verts[ innerIndex + 3 ].TextureCoordinate = new Vector2( 1, 1 );

			var refs = mQuadRefs[listIndex];
			// The handle is recorded so Release can find it and update its Index when it moves.
			refs[innerIndex/kVertsPerEntry] = q;
			++mMax;
			return q;
		}
		/// <summary>
		/// index is in vertex units. Example: with 3 quads, releasing 0 copies the vertices at 12
		/// to 0, moves that handle to slot 0 with Index 0, clears slot 2 and leaves 2 quads. Arrays
		/// are never shrunk.
		/// </summary>
		public void Release( int index )
		{
			// Release throws on an empty pool or a negative index.
			if (mMax <= 0 || index < 0) { throw new Exception(); }
			int lastElement = (mMax - 1)*kVertsPerEntry;
			
			var lastListIndex = GetListIndex(lastElement);
			var lastInnerIndex = GetInnerIndex(lastElement);
			
			int destListIndex = GetListIndex(index);
			int destInnerIndex = GetInnerIndex(index);
			
			var destList = mQuadListCollection[destListIndex];
			var srcList = mQuadListCollection[lastListIndex];
			for( int i = 0; i < kVertsPerEntry; ++i )
			{
				destList[destInnerIndex + i] = srcList[lastInnerIndex + i];
			}
			var q = mQuadRefs[lastListIndex][lastInnerIndex/kVertsPerEntry];
			mQuadRefs[destListIndex][destInnerIndex/kVertsPerEntry] = q;
			q.Index = index;

			mQuadRefs[lastListIndex][lastInnerIndex/kVertsPerEntry] = null;
			--mMax;
		}
		public Vector2 GetPosition( int index )
		{
			int listIndex = GetListIndex(index);
			int innerIndex = GetInnerIndex(index);
			var verts = mQuadListCollection[listIndex];
			// Position is the midpoint of vertices 1 and 2, the top-right and bottom-left corners,
			// which is the quad's centre.
			return Utils.MakeVector2(((verts[innerIndex + 1].Position + verts[innerIndex + 2].Position)/2.0f));
		}
		public Color GetColor( int index )
		{
			int listIndex = GetListIndex(index);
			int innerIndex = GetInnerIndex(index);
			var verts = mQuadListCollection[listIndex];
			// The colour is read from the first vertex only; SetColor writes all six, so they
			// agree.
			return verts[innerIndex].Color;
		}
		public void SetColor( int index, Color c )
		{
			int listIndex = GetListIndex(index);
			int innerIndex = GetInnerIndex(index);
			var verts = mQuadListCollection[listIndex];
			for (int i = 0; i < kVertsPerEntry; i++ ) { verts[innerIndex + i].Color = c; }
		}
		public Vector3 GetVertex( int index, int vertex )
		{
			int listIndex = GetListIndex(index);
			int innerIndex = GetInnerIndex(index);
			var verts = mQuadListCollection[listIndex];
			return verts[innerIndex + vertex].Position;
		}
		public void SetVertex( int index, int vertex, Vector3 v )
		{
			int listIndex = GetListIndex(index);
			int innerIndex = GetInnerIndex(index);
			var verts = mQuadListCollection[listIndex];
			verts[innerIndex + vertex].Position = v;
		}
		public void ApplyTechnique( IRender renderer )
		{
			mTechnique( renderer );
		}

		/// <summary>
		/// Full arrays draw 600 quads (1200 triangles), the last array draws up to the last live
		/// quad, and later arrays are skipped. Example: 601 quads puts the last offset at 3600, so
		/// array 0 draws 600 quads and array 1 draws 1.
		/// </summary>
		public void Draw(GraphicsDevice device )
		{
			if( mMax > 0 )
			{
				int lastIndex = (mMax - 1);
				int adjustedVerts = lastIndex * kVertsPerEntry;
				int lastListIndex = GetListIndex(adjustedVerts);
				int lastInnerIndex = GetInnerIndex(adjustedVerts);
				for (int listIndex = 0; listIndex < mQuadListCollection.Count; listIndex++ ) {
					
					var list = mQuadListCollection[listIndex];
					int numQuads = kMaxPoolSize/kVertsPerEntry;
					if (listIndex == lastListIndex) { numQuads = lastInnerIndex/kVertsPerEntry + 1; }
					else if ( listIndex > lastListIndex ) { numQuads = 0; }
					if ( numQuads > 0 ) {
						device.DrawUserPrimitives<VertexPositionColorTexture>( PrimitiveType.TriangleList, list, 0, numQuads*2 );
					}
				}
			}
		}
		public void Translate(int index, Vector2 vTranslation)
		{
			int listIndex = GetListIndex(index);
			int innerIndex = GetInnerIndex(index);
			var verts = mQuadListCollection[listIndex];
			Vector3 v = Utils.MakeVector3(vTranslation);
			// All six vertices move, including the duplicated corners, so the shape stays intact.
			for (int i = 0; i < kVertsPerEntry; i++) { verts[innerIndex + i].Position += v; }
		}
	}
}
