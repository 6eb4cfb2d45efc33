/*
 * Turns raw mouse events into shape-level callbacks that subclasses override. A press looks up the
 * shape under the pointer, either topmost or nearest. It then adds the handler itself to a
 * temporary ClickFeedback layer so Draw can paint the hold-progress indicator. Next it either
 * starts the click-hold timer or calls ShapeSelect at once. Dragging past the timer's radius
 * promotes the selected shape to MovingShape and streams ShapeMove; release ends in ShapeSelect
 * for a plain click or ShapeDrop after a drag. Reset stops the timer, removes the feedback layer
 * and clears the pending selection. Callers copy what they need before calling it, because
 * callbacks run after Reset.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using Torrimex.Navsuite.Geo;
using Torrimex.Navsuite.Logging;

namespace Torrimex.Navsuite.UICanvas.InteractionHandlers
{
    /// <summary>
    /// Handlea selection and movement of shapes, with optional click hold/right click emulator.
    /// </summary>
    public abstract class ShapeInteractionHandler : InteractionHandler, IShape
    {
        #region Fields

        private const string ClickFeedback = "ClickFeedback";

        /// <summary>
        /// Acts as both the hold timer and the progress indicator. Radius and Style pass straight
        /// through to it.
        /// </summary>
        private RightClickEmulator _ClickTimer;

        private IShape _SelectedShape;
        /// <summary>
        /// Set by this class when a drag starts, or by subclasses inside ShapeSelect. Cleared on
        /// release, on leave, and on moves without the left button.
        /// </summary>
        private IShape _MovingShape;

        private bool _SelectMultiple;
        private bool _ClickHold;
        private bool _MouseOver;

        /// <summary>
        /// Holds only IFeedbackShape instances, which NotifyShapesUnderMouse relies on when it
        /// casts them.
        /// </summary>
        private IList _ShapesUnderMouse;
        private bool _Snap;
        
        private bool _PreferNearest;

        #endregion

        #region Constructor, destructor
        public override string TypeName
        {
            get { return "ShapeInteractionHandler"; }
        }

        /// <summary>
        /// 
        /// </summary>
        public ShapeInteractionHandler()
            : base(false)
        {
			_ClickTimer = new RightClickEmulator(10);
			_ClickTimer.Interval = 50;
            _ClickTimer.Tick += _Timer_Tick;
            // With a 50 ms interval, the delay is 300 / 50 = 6 ticks.
            _ClickTimer.Delay = 300 / _ClickTimer.Interval; // progress bar will appear after [ms]
            _ClickTimer.Style = RightClickEmulator.ProgressStyle.Bar;
            _ShapesUnderMouse = new ArrayList();
        }

        #endregion

        #region Properties

        /// <summary>
		/// 
		/// </summary>
		public virtual bool Snap
		{
			get { return _Snap; }
			set { _Snap = value; }
		}

        /// <summary>
        /// If true, use least distance to determine which shape is selected rather than z-order
        /// </summary>
        public bool PreferNearest
        {
            get { return _PreferNearest; }
            set { _PreferNearest = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool SelectMultiple
        {
            get { return _SelectMultiple; }
            set { _SelectMultiple = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public int Radius
        {
            get { return _ClickTimer.Radius; }
            set { _ClickTimer.Radius = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public RightClickEmulator.ProgressStyle Style
        {
            get { return _ClickTimer.Style; }
            set { _ClickTimer.Style = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool ClickHold
        {
            get { return _ClickHold; }
            set { _ClickHold = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool MouseOver
        {
            get { return _MouseOver; }
            set { _MouseOver = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public IShape MovingShape
        {
            get { return _MovingShape; }
            set
            {
                // Highlight changes only happen while MouseOver is on. The outgoing shape is
                // switched off before the incoming one is marked Moving.
                if (_MouseOver)
                {
                    if (_MovingShape is IFeedbackShape)
                        ((IFeedbackShape)_MovingShape).Highlight = HighlightMode.Off;
                    if (value is IFeedbackShape)
                        ((IFeedbackShape)value).Highlight = HighlightMode.Moving;
                }
                _MovingShape = value;
            }
        }

        #endregion

        #region Aspect methods


		/// <summary>
		/// 
		/// </summary>
        public virtual void ShapeSelect(IShape shape, IList queryResult, bool hold)
		{
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual void ShapeMove(IShape shape, GlobePoint newPosition)
		{
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual void ShapeDrop(IShape droppingShape, IList receivingShapes)
		{
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual bool SelectNone(Point pt)
		{
			return false;
		}

		/// <summary>
		/// 
		/// </summary>
		public virtual void MouseOverShape(IShape movingShape, IList shapesUnderMouse)
		{
		}

        #endregion

        #region Mouse methods

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ev"></param>
        /// <param name="sticky"></param>
        /// <returns></returns>
        public override bool MouseDown(object sender, MouseEventArgs ev, ref bool sticky)
        {
            try
			{
                Point pt = new Point(ev.X, ev.Y);
				GlobePoint pos = Canvas.GetContext().ToGlobe(pt);

                // Nearest chooses among the hits by distance to IPosition shapes. Topmost takes
                // the last-added hit.
                if (_PreferNearest)
                    _SelectedShape = Canvas.FindNearest(pos);
                else
					_SelectedShape = Canvas.FindFirst(pos);

				if (_SelectedShape != null)
				{
					// A new layer is created on each press and removed by name in Reset.
					Layer feedbackLayer = new Layer(ClickFeedback);
					feedbackLayer.Add(this);
					Canvas.Add(feedbackLayer);

					// With click-hold, selection waits. It comes from the timer tick (hold), from
					// mouse up (click), or is replaced by a drag once the pointer leaves the
					// radius.
					if (_ClickHold)
					{
						_ClickTimer.Start(pt);
					}
					else
					{
						// The shape and hit list are read before Reset, because Reset clears
						// _SelectedShape.
						IShape shape = _SelectedShape;
                        IList queryResult = _SelectMultiple ? Find(pt) : null;
						Reset();
						ShapeSelect(shape, queryResult, false);
						// Sticky is set when the cursor cannot drag.
						sticky = CursorManager.Instance.MissingFeature(CursorFeature.Drag);
					}
					return true;
				}
				else
				{
					// An empty click goes to SelectNone, whose result becomes the handled flag.
					return SelectNone(pt);
				}
            }
			catch (Exception ex)
			{
				throw ex;
			}
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ev"></param>
        /// <returns></returns>
        public override bool MouseUp(object sender, MouseEventArgs ev)
        {
			try
			{
                Point pt = new Point(ev.X, ev.Y);
				
				IShape selectedShape;
				IList queryResult;

				// This path is reached only with click-hold, when release comes before the timer
				// fires and before any drag. Without click-hold, the press already cleared
				// _SelectedShape through Reset.
				if (MovingShape == null && _SelectedShape != null)
				{
					selectedShape = _SelectedShape;
                    queryResult = _SelectMultiple ? Find(pt) : null;
					Reset();

					ShapeSelect(selectedShape, queryResult, false);
					return true;
				}
				else
				{
                    IList underMouse = Find(pt);
					if (MovingShape != null)
					{
						// The moving shape is taken out of the targets so it is never offered as
						// its own receiver. MovingShape is cleared only after ShapeDrop, through
						// the property, so its highlight is reset.
						underMouse.Remove(MovingShape);
						Reset();
						ShapeDrop(MovingShape, underMouse);
						MovingShape = null;
						return true;
					}
					else
					{
						Reset();
						return false;
					}
				}

			}
			catch (Exception ex)
			{
				throw ex;
			}
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ev"></param>
        /// <returns></returns>
        public override bool MouseMove(object sender, MouseEventArgs ev)
        {
            bool handled = false;
			try
			{
                Point pt = new Point(ev.X, ev.Y);
				if (ev.Button == MouseButtons.Left)
				{
					// InRadius measures from the press point. Leaving the radius promotes the
					// selection and cancels the pending hold. The promoted selection may be null
					// when nothing was pressed.
					if (!_ClickTimer.InRadius(pt) && MovingShape == null)
					{
						MovingShape = _SelectedShape;
						if (_SelectedShape != null)
						{
							Reset();
						}
					}
					if (MovingShape != null)
					{
						GlobePoint pos = Canvas.GetContext().ToGlobe(pt);
						ShapeMove(MovingShape, pos);
						handled = true;
					}
				}
				else
				{
					// A move with any other button state ends the drag.
					MovingShape = null;
				}

				if (_MouseOver)
				{
					IList underMouse = Find(pt);
					// The dragged shape is kept out of hover highlighting. It shows OwnHighlight
					// while the pointer is still over it, and Off otherwise.
					if (MovingShape != null)
					{
						int selfIndex = underMouse.IndexOf(MovingShape);
						bool ownHighlight = selfIndex != -1;
						if (ownHighlight)
							underMouse.RemoveAt(selfIndex);
						// It is also dropped from the tracked set, so the next pass does not
						// switch off its highlight.
						_ShapesUnderMouse.Remove(MovingShape);

						if (MovingShape is IFeedbackShape)
							((IFeedbackShape)MovingShape).Highlight = ownHighlight ? 
                                HighlightMode.OwnHighlight : HighlightMode.Off;
					}
                    NotifyShapesUnderMouse(underMouse);
                    if (underMouse.Count > 0)
                        MouseOverShape(MovingShape, underMouse);
				}
                
                return handled;
			}
			catch (Exception ex)
			{
				throw ex;
			}
        }

        /// <summary>
        /// Highlights are updated in two passes: shapes no longer in the new list are switched off,
        /// then every feedback shape in the new list is highlighted as Snap or Selected. Shapes
        /// without feedback are not tracked. Any highlighted shape forces a redraw, so moving over
        /// one redraws on each event.
        /// </summary>
        private void NotifyShapesUnderMouse(IList newShapes)
        {
            bool redraw = false;

            // clear highlight from shapes that are no longer under mouse
            foreach (IFeedbackShape fs in _ShapesUnderMouse)
                if (!newShapes.Contains(fs))
                {
                    fs.Highlight = HighlightMode.Off;
                    redraw = true;
                }

            IList newShapesUnderMouse = new ArrayList();

            // add highlight to newly selected shapes that need it
            foreach (IShape shape in newShapes)
            {
                if (shape is IFeedbackShape)
                {
                    newShapesUnderMouse.Add(shape);
                    ((IFeedbackShape)shape).Highlight = _Snap ? HighlightMode.Snap : HighlightMode.Selected;
                    redraw = true;
                }
            }

            _ShapesUnderMouse = newShapesUnderMouse;

            if (redraw)
                Canvas.Redraw();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="ev"></param>
        /// <returns></returns>
        public override bool MouseLeave(object sender, EventArgs ev)
		{
			try
			{
                // Passing an empty list clears all highlights. The pending selection and the drag
                // are then cancelled.
                NotifyShapesUnderMouse(new ArrayList());
				Reset();
				MovingShape = null;
				Canvas.Redraw();
				return false;
			}
			catch (Exception ex)
			{
				throw ex;
			}
        }

        #endregion

        #region Helper methods

        private void Reset()
        {
            _ClickTimer.Stop();
            // Errors from removing the feedback layer are swallowed, so _SelectedShape is still
            // cleared.
            try
            {
                Canvas.Remove(ClickFeedback);
            }
            catch
            {
            }
            _SelectedShape = null;
        }
        
        private void _Timer_Tick(object sender, EventArgs e)
        {
            try
            {
                // When Step returns true, the hold counts as complete. The hits are then taken at
                // the original press point rather than the current pointer, and the held shape is
                // excluded from them. A redraw follows every tick so the indicator animates.
                if (_ClickTimer.Step())
                {
                    IShape shape = _SelectedShape;
                    if (shape != null)
                    {
                        IList queryResult = _SelectMultiple ? Find(_ClickTimer.MouseDownPoint) : null;
                        if (queryResult != null)
                            queryResult.Remove(shape);
                        Reset();
                        ShapeSelect(shape, queryResult, true);
                    }
                    else
                    {
                        Reset();
                    }
                }
                Canvas.Redraw();
            }
            catch (Exception ex)
            {
                throw ex;
            }
        }
		
		/// <summary>
		/// 
		/// </summary>
        protected IList Find(Point point)
		{
            // The device point is converted to globe coordinates before the canvas search.
            GlobePoint pos = Canvas.GetContext().ToGlobe(point);
            return Canvas.Find(pos);
		}

		/// <summary>
		/// 
		/// </summary>
        protected IShape FindFirst(Point point)
		{
            GlobePoint pos = Canvas.GetContext().ToGlobe(point);
            return Canvas.FindFirst(pos);
		}

        /// <summary>
		/// 
		/// </summary>
        protected IShape FindBest(Point point)
		{
            GlobePoint pos = Canvas.GetContext().ToGlobe(point);
            return Canvas.FindNearest(pos);
		}

        #endregion

        #region Object methods

        /// <summary>
        /// 
        /// </summary>
        protected override void DisposeManaged()
        {
            // Reset must run before _ClickTimer is nulled, because Reset stops the timer.
            // MovingShape is cleared through its property so any Moving highlight is switched off.
            Reset();
            _ClickTimer = null;
            _SelectedShape = null;
            MovingShape = null;
            base.DisposeManaged();
        }

        #endregion

        #region IShape methods

        /// <summary>
        /// 
        /// </summary>
        public void Draw(IGlobeContext g)
        {
            _ClickTimer.Draw(g.Graphics);
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="g"></param>
        /// <param name="p"></param>
        /// <returns></returns>
        public bool Contains(IGlobeContext g, GlobePoint p)
        {
			// Always false, so the handler is drawn in the feedback layer but never found by a hit
			// test.
			return false;
        }

        /// <summary>
        /// 
        /// </summary>
        public string Label
        {
            get { return "Progress Indicator"; }
            set
            {
            }
        }

        /// <summary>
        /// 
        /// </summary>
        public void Move(GlobePoint pos)
        {
        }

        /// <summary>
        /// 
        /// </summary>
		public void OnRemove()
		{
		}

        #endregion
    }
}
