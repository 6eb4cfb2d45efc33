/*
 * Edits the vertices of a polyline that is shown in a named canvas layer. The base handler turns
 * mouse input into ShapeSelect, ShapeMove, ShapeDrop and SelectNone calls, and Mode decides what
 * each one does: Prepend, Append and Insert add vertices, Modify drags them, and Delete removes
 * them. New vertices go both into the polyline and into the layer. In Modify mode, other vertices
 * found under the click are collected in _MovingShapes so they follow the dragged one. The virtual
 * Can*, *Notify and HandleSelect members are hooks for subclasses.
 */
using System.Collections;
using System.Windows.Forms;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Geo;
using System.Drawing;
using System;

namespace Torrimex.Navsuite.UICanvas.InteractionHandlers
{
	/// <summary>
	/// Interaction handler that edits the vertices of a polyline.
	/// </summary>
    public class PolylineIH : ShapeInteractionHandler
	{
		private IPolyline _Polyline;
		private PolylineEditMode _Mode;

		private string _LayerName;
		private IShape[] _MovingShapes;

        private Cursor _Cursor;
        public override string TypeName
        {
            get { return "PolylineIH"; }
        }
        
        /// <summary>
		/// 
		/// </summary>
		public PolylineIH(IPolyline polyline, string layerName)
		{
			_LayerName = layerName;
			_Polyline = polyline;
			// Without click-hold, a press selects at once. SelectMultiple makes the base class
			// pass every shape under the pointer as queryResult.
			ClickHold = false;
			SelectMultiple = true;
		}


		/// <summary>
		/// 
		/// </summary>
		protected override void Initialize()
		{
			// The polyline is added to the layer only when the handler is attached to a canvas,
			// since Canvas is null before then.
			Canvas.GetLayer(_LayerName).Add(_Polyline);
		}

		/// <summary>
		/// 
		/// </summary>
		public PolylineEditMode Mode
		{
			get { return _Mode; }
			set
			{
				_Mode = value;
				// Changing the mode refreshes the cursor and discards any group of co-moving
				// vertices.
				SetCursor();
				_MovingShapes = null;
			}
		}
		/// <summary>
		/// 
		/// </summary>
		public IPolyline Polyline
		{
			get
			{
				return _Polyline;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		private void SetCursor()
		{
			switch (_Mode)
			{
				case PolylineEditMode.Delete:
					_Cursor = CursorManager.Instance.DeleteCursor;
					break;

				case PolylineEditMode.Modify:
					_Cursor = CursorManager.Instance.MoveCursor;
					break;

				default:
					_Cursor = CursorManager.Instance.EditCursor;
					break;
			}
		}

		/// <summary>
		/// 
		/// </summary>
		/// <param name="pos"></param>
		/// <param name="pt"></param>
        protected IPosition Add(GlobePoint pos, Point pt)
		{
            // The vertex is created before the mode checks. When a check returns null, the vertex
            // is never added to the polyline or the layer.
            IPosition result = _Polyline.Create(pos);
			Layer layer = Canvas.GetLayer(_LayerName);
			switch (_Mode)
			{
				case PolylineEditMode.Prepend:
                    if (_Polyline.Count > 0)
					{
                        IPosition first = _Polyline[0];
						// A click at exactly the current end point adds nothing, which keeps
						// consecutive duplicates out.
						if (first.Position.ExactlyEquals(pos))
							return null;
					}
					_Polyline.Prepend(result);
					break;
				case PolylineEditMode.Append:
					int lastIndex = _Polyline.Count - 1;
					if (lastIndex >= 0)
					{
                        IPosition last = _Polyline[lastIndex];
						if (last.Position.ExactlyEquals(pos))
							return null;
					}
					_Polyline.Append(result);
					break;
				case PolylineEditMode.Insert:
					// A result of -1 means no segment was found within Vicinity. Otherwise the new
					// vertex goes at the returned index plus one, right after the vertex that
					// index names.
					int insertionIndex = PolylineHelper.NearestLine(_Polyline, Canvas.GetContext().ToGlobe(pt), Vicinity()); 
					if (insertionIndex == -1)
						return null;
					_Polyline.Insert(insertionIndex + 1, result);
					break;
			}
            // Adding the vertex to the layer makes it drawable and findable, so later presses can
            // select and drag it.
            layer.Add((IShape)result);
			return result;
		}

        protected void RemoveFromLayer(IShape shape)
        {
            Layer layer = Canvas.GetLayer(_LayerName);
            layer.Remove(shape);
        }

		protected bool Contains(IShape shape)
		{
			for (int i = 0; i < _Polyline.Count; i++)
			{
				if (_Polyline[i] == shape)
					return true;
			}
			return false;
		}

		protected virtual bool CanMove(IShape shape)
		{
			return true;
		}

		protected virtual bool CanDelete(IShape shape)
		{
			return true;
		}

		protected virtual bool CanReceive(IShape shape)
		{
			return shape is IPosition;
		}


		/// <summary>
		/// 
		/// </summary>
		public override bool MouseDown(object sender, MouseEventArgs ev, ref bool sticky)
		{
			bool ret = base.MouseDown(sender, ev, ref sticky);
			// The base value of sticky is overwritten. It is true only when the cursor lacks drag
			// support and the mode is not Delete, Append or Prepend.
			sticky = CursorManager.Instance.MissingFeature(CursorFeature.Drag) &&
                _Mode != PolylineEditMode.Delete && _Mode != PolylineEditMode.Append &&
                _Mode != PolylineEditMode.Prepend;
			return ret;
		}

		/// <summary>
		/// 
		/// </summary>
		public override bool MouseMove(object sender, MouseEventArgs ev)
		{
            // The mode cursor is applied again on every move.
            Canvas.SetCursor(_Cursor);
			return base.MouseMove(sender, ev);
		}

        /// <summary>
        /// 
        /// </summary>
        /// <param name="shape"></param>
        /// <param name="queryResult"></param>
        /// <param name="hold"></param>
        public override void ShapeSelect(IShape shape, IList queryResult, bool hold)
        {
            // In Insert mode, clicks on shapes are ignored. Insertion happens only through
            // SelectNone, on empty space.
            if (_Mode == PolylineEditMode.Insert)
                return;

            // A completed click-hold goes only to the HandleSelect hook, never to the mode
            // actions.
            if (hold)
			{
                HandleSelect(shape, queryResult);
				return;
			}
            if (shape is IPosition)
            {
                GlobePoint pos = ((IPosition)shape).Position;
                switch (_Mode)
				{
					case PolylineEditMode.Modify:
                        if (IsVertex(shape) && CanMove(shape))
							MovingShape = shape;
						// The array is sized to queryResult and filled from the front, so any
						// unused slots stay null at the end. MovingShapesContain relies on this.
						_MovingShapes = new IShape[queryResult.Count];
						int index = 0;
						foreach(IShape i in queryResult)
						{
							if (i != shape && IsVertex(i) && CanMove(i))
								_MovingShapes[index++] = i;
						}
						// When the clicked shape itself cannot move, the first collected vertex
						// becomes MovingShape and the rest shift down one slot. For example, with
						// 3 hits of which 2 were collected, the new array holds the second vertex
						// and a null.
						if (MovingShape == null && _MovingShapes.Length > 0)
						{
							MovingShape = _MovingShapes[0];
							int newSize = queryResult.Count - 1;
							IShape[] sh = new IShape[newSize];
							Array.Copy(_MovingShapes, 1, sh, 0, newSize);
							_MovingShapes = sh;
						}
						break;
					case PolylineEditMode.Delete:
                        // With Snap on, every vertex under the cursor is deleted. Otherwise only
                        // the clicked one is.
                        if (Snap)
                            foreach (IShape i in queryResult)
                                TryDelete(i);
                        else
                            TryDelete(shape);
                        break;
                    case PolylineEditMode.None:
                        break;
                    default:
						// The device point is computed only for Add's Insert branch, which
						// searches segments near it.
						Point pt = Canvas.GetContext().ToDev(pos);
						IPosition p = Add(pos, pt);
						if (p != null)
						{
							// The new vertex becomes MovingShape, so a drag that continues from
							// the same press places it.
							MovingShape = (IShape)p;
						}
                        break;
                }
                Canvas.Redraw();
            }
        }

		private void TryDelete(IShape shape)
		{
			// The vertex must belong to this polyline, not just lie in the shared layer.
			if (IsVertex(shape) && Contains(shape) && CanDelete(shape))
			{
				_Polyline.Remove(_Polyline[(IPosition)shape]);
				DeleteNotify(shape);
                RemoveFromLayer(shape);
			}
		}

		protected virtual void DeleteNotify(IShape shape)
		{
		}

		public virtual bool IsVertex(IShape shape)
		{
			return shape is IPosition;
		}

		public virtual void HandleSelect(IShape shape, IList queryResult)
		{
		}

		/// <summary>
		/// 
		/// </summary>
		public override void ShapeMove(IShape shape, GlobePoint newPosition)
		{
			if (_Mode == PolylineEditMode.None)
				return;
			shape.Move(newPosition);
			// The co-moving vertices follow the dragged one without snap notification.
			MoveShapes(newPosition, false);
			Canvas.Redraw();
		}

		/// <summary>
		/// 
		/// </summary>
		public override void ShapeDrop(IShape droppingShape, IList receivingShapes)
		{
			// A drop snaps only onto a receiver outside the moving group, so the group cannot snap
			// onto itself. The dropped vertex and its group then all take the receiver's position.
			if (Snap)
			{
                IPosition receiving = null;
				foreach (IShape shape in receivingShapes)
				{
					if (CanReceive(shape) && !MovingShapesContain(shape))
					{
						receiving = (IPosition)shape;
						break;
					}
				}
				if (receiving == null)
					return;

				droppingShape.Move(receiving.Position);
				MoveShapes(receiving.Position, true);
				SnapNotify(droppingShape);
				Canvas.Redraw();
			}
		}

		private void MoveShapes(GlobePoint position, bool snapNotify)
		{
			if (_MovingShapes == null)
				return;
			foreach (IShape movingShape in _MovingShapes)
			{
				if (movingShape != null && IsVertex(movingShape) && CanMove(movingShape))
				{
					movingShape.Move(position);
					if (snapNotify)
					{
						SnapNotify(movingShape);
					}
				}
			}
		}

		private bool MovingShapesContain(IShape shape)
		{
			if (_MovingShapes == null)
				return false;
			for (int i = 0; i < _MovingShapes.Length; i++)
			{
				IShape s = _MovingShapes[i];
				// A null slot marks the end of the filled part of the array.
				if (s == null)
					return false;
				if (s == shape)
					return true;
			}
			return false;
		}

		/// <summary>
		/// 
		/// </summary>
		public override bool SelectNone(Point pt)
		{
			// In Modify, Delete and None modes, a click on empty space returns false, so it stays
			// unhandled. In the other modes it adds a vertex and returns true, even when Add
			// rejected a duplicate.
			_MovingShapes = null;
			if (_Mode == PolylineEditMode.Modify || _Mode == PolylineEditMode.Delete ||
				_Mode == PolylineEditMode.None)
			{
				return false;
			}
			GlobePoint pos = Canvas.GetContext().ToGlobe(pt);
			IPosition result = Add(pos, pt);
			if (result != null)
			{
				MovingShape = (IShape)result;
			}
			Canvas.Redraw();
			return true;
		}

		/// <summary>
		/// 
		/// </summary>
		protected virtual void SnapNotify(IShape shape)
		{
		}

		/// <summary>
		/// 
		/// </summary>
		protected virtual Distance Vicinity()
		{
			// A million nautical miles is far more than any distance on the Earth's surface, so
			// Insert by default always finds the nearest segment.
			return Distance.NM(1000000.0);
		}
	}
}
