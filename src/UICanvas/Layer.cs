using System;
using System.Collections;
using Torrimex.Navsuite.Common;
using Torrimex.Navsuite.Geo;
using System.Diagnostics;
using Torrimex.Navsuite.SingletonManagement;
using Torrimex.Navsuite.Logging;

namespace Torrimex.Navsuite.UICanvas
{
    /// <summary>
    /// Simple stacking layer.
    /// </summary>
    [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Performance",
        "CA1812:AvoidUninstantiatedInternalClasses")]
    [System.Reflection.Obfuscation(Exclude = true)]
    public class Layer
    {
        #region DrawingError class

        /// <summary>
        /// Error while drawing a shape in a layer.
        /// </summary>
        public class DrawingError
        {
            #region Fields

            private readonly int _Index;
            private readonly Exception _Exception;

            #endregion

            #region Constructors

            /// <summary>
            /// 
            /// </summary>
            /// <param name="index"></param>
            /// <param name="exception"></param>
            public DrawingError(int index, Exception exception)
            {
                _Index = index;
                _Exception = exception;
            }

            #endregion

            #region Properties

            /// <summary>
            /// 
            /// </summary>
            public int Index
            {
                get { return _Index; }
            }

            /// <summary>
            /// 
            /// </summary>
            public Exception Exception
            {
                get { return _Exception; }
            }

            #endregion
        }

        #endregion

        #region Fields

        private readonly string _Name;
        private ArrayList _Shapes;
        private bool _Enabled;
        private bool _Findable;

        private DrawingError _DrawingError;

        #endregion

        #region Constructors

        /// <summary>
        /// 
        /// </summary>
        /// <param name="name"></param>
        public Layer(string name)
        {
            _Name = name;
            _Shapes = new ArrayList();
            _Enabled = true;
            _Findable = true;
        }

        #endregion

        #region Properties

        /// <summary>
        /// 
        /// </summary>
        public string Name
        {
            get { return _Name; }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Draws all the shapes in this layer.
        /// </summary>
        /// <param name="g">The globe context</param>
        /// <returns>Null if no error occurred. Otherwise, returns a Layer.DrawingError.</returns>
        public DrawingError Draw(IGlobeContext g)
        {
            // Cleared on every call, so Error reports only the latest pass. A disabled layer
            // returns null without drawing.
            _DrawingError = null;
            if (Enabled)
            {
                int index = 0;
                // The list's SyncRoot is held for the whole pass, so any code that locks the same
                // root waits until every shape has drawn.
                lock (_Shapes.SyncRoot)
                {
                    foreach (IShape shape in _Shapes)
                    {
                        try
                        {
                            shape.Draw(g);
                        }
                        catch (OverflowException)
                        {
                            // Swallowed per request, to prevent a user 
                            //  from getting caught up in an "endless"
                            //  loop while drawing a track with, say, 
                            //  400,000 elements.
                            //  See LIBSPRING-1490, WR28.
                        }
                        catch (Exception ex)
                        {
                            // Only the first failing shape is recorded, and the remaining shapes
                            // are still drawn. For example, if shapes 2 and 5 throw, Error.Index
                            // is 2.
                            if (_DrawingError == null)
                                _DrawingError = new DrawingError(index, ex);
                        }
                        // Incremented for every shape, including ones that threw, so Index matches
                        // the shape's position in the list.
                        index++;
                    }
                }
            }
            return _DrawingError;
        }

        /// <summary>
        /// Adds a shape to this layer.
        /// </summary>
        /// <param name="shape">The shape to add.</param>
        public void Add(IShape shape)
        {
            // Null is logged and dropped, so the list never holds null and the loops below can
            // cast and call members without checking.
            if (shape == null)
            {
                ViewHandler.TraceLogFilter.WriteLine(TraceLevel.Error, "Layer '{0}': add null", _Name);
                return;
            }

            _Shapes.Add(shape);
        }
        // Shapes are drawn in the order they are added in.

        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Design", "CA1011:ConsiderPassingBaseTypesAsParameters")]
        [System.Diagnostics.CodeAnalysis.SuppressMessage(
            "Microsoft.Design", "CA1062:Validate arguments of public methods", MessageId = "0")]
        /// <summary>
        /// Removes a shape from this layer.
        /// </summary>
        /// <param name="shape">The shape to remove.</param>
        public void Remove(IShape shape)
        {
            if (shape == null)
            {
                ViewHandler.TraceLogFilter.WriteLine(TraceLevel.Error, "Layer '{0}': remove null", _Name);
                return;
            }

            // ArrayList.Remove does nothing when the shape is absent, but OnRemove still runs
            // either way.
            _Shapes.Remove(shape);
			shape.OnRemove();
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="type"></param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design",
            "CA1006:DoNotNestGenericTypesInMemberSignatures", MessageId = "0#")]
        public void Remove(Type type)
        {
            //	We iterate in reverse order, in order to safely handle the deletion itself.
            for (int index = Count; index-- > 0; )
            {
                // Walking from the end keeps the lower indices valid after each removal.
                // IsAssignableFrom also matches subclasses and implementers. Each match goes
                // through Remove(IShape), so it gets OnRemove.
                if (type.IsAssignableFrom(_Shapes[index].GetType())) Remove((IShape)_Shapes[index]);
            }
        }

        /// <summary>
        /// Returns the number of shapes stored in this layer.
        /// </summary>
        public int Count
        {
            get { return _Shapes.Count; }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool Enabled
        {
            get { return _Enabled; }
            set { _Enabled = value; }
        }

        /// <summary>
        /// 
        /// </summary>
        public bool Findable
        {
            get { return _Findable; }
            set { _Findable = value; }
        }

        /// <summary>
        /// Removes all shapes from this layer.
        /// </summary>
        public void Clear()
        {
            // Keep local reference to all Shapes
            IList shapes = _Shapes;
            // Create new object to replace current shapes collection
            _Shapes = new ArrayList();
            // Perform cleanup on shapes outside the ViewHandler's Shape collection, 
            // reducing the duration of the lock 
            foreach (IShape shape in shapes)
            {
                // The list was swapped before these callbacks, so a shape added during OnRemove
                // lands in the new list and survives this Clear.
                shape.OnRemove();
            }
            // Clear the local shapes collection, to assist GC
            shapes.Clear();
        }

        /// <summary>
        /// Finds all the shapes that contains a given position.
        /// </summary>
        /// <param name="globeContext">The globe context</param>
        /// <param name="pos">The position in geographical coordinates.</param>
        /// <param name="result">The aggregate result of this call plus others.</param>
        public void Find(IGlobeContext globeContext, GlobePoint pos, IList result)
		{
			if (Enabled && Findable)
			{
				// Matches are collected in drawing order and then appended reversed. If A, B and C
				// match, result gains C, B, A after anything already in it.
				ArrayList found = new ArrayList();
				foreach (IShape shape in _Shapes)
				{
					if (shape.Contains(globeContext, pos))
						found.Add(shape);
				}
				//	return found in reverse order
				for (int index = found.Count; index-- > 0; )
				{
					result.Add(found[index]);
				}
			}
		}

		/// <summary>
		/// Returns the topmost shape at the given position, or null.
		/// </summary>
		public IShape FindFirst(IGlobeContext globeContext, GlobePoint pos)
        {
			if (Enabled && Findable)
			{
				// Later shapes are drawn over earlier ones, so scanning from the end yields the
				// topmost match.
				for (int index = _Shapes.Count; index-- > 0; )
				{
					IShape shape = (IShape)_Shapes[index];
					if (shape.Contains(globeContext, pos))
						return shape;
				}
			}
			return null;
		}

        internal IShape FindNearest(IGlobeContext globeContext, GlobePoint pos)
        {
			if (Enabled && Findable)
			{
				// The scan runs from the top. The topmost containing shape is the fallback, and
				// shapes that implement IPosition compete by rhumb-line distance in nautical
				// miles.
				int index = _Shapes.Count;
				IShape nearestShape = null;
				double minDistance = double.MaxValue;
				IGlobeCalc calc = GlobeCalc.Instance(Curve.RhumbLine);
				while (index-- > 0)
				{
					IShape s = (IShape)_Shapes[index];
					if (s.Contains(globeContext, pos))
					{
						if (nearestShape == null)
						{
							nearestShape = s;
						}
						// A shape without IPosition can only be the fallback. Any containing shape
						// with a position replaces it, whatever its distance.
						IPosition shapePos = s as IPosition;
						if (shapePos != null)
						{
							double d = calc.Length(pos, shapePos.Position).InNM;
							// Strict less-than keeps the higher shape when two are equally near.
							if (d < minDistance)
							{
								minDistance = d;
								nearestShape = s;
							}
						}
					}
				}
				return nearestShape;
			}
			return null;
		}

        /// <summary>
        /// Finds all the shapes that match a given search criteria.
        /// </summary>
        /// <param name="search">The object that implements the criteria.</param>
        /// <param name="result">The aggregate result of this call plus others.</param>
        public void Find(ISearch search, IList result)
		{
			// Unlike the position search, this ignores Enabled and Findable.
			ArrayList found = new ArrayList();
			foreach (IShape shape in _Shapes)
			{
				if (search.Match(shape))
					found.Add(shape);
			}
			//	return found in reverse order
			for (int index = found.Count; index-- > 0; )
			{
				result.Add(found[index]);
			}
		}    

        /// <summary>
        /// Finds the topmost shape that match a given search criteria.
        /// </summary>
        /// <param name="search">The object that implements the criteria.</param>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Naming",
            "CA1716:IdentifiersShouldNotMatchKeywords", MessageId = "0#")]
        public IShape FindFirst(ISearch search)
		{
			// Same top-down order as the position search, and it also ignores Enabled and
			// Findable.
			for (int index = _Shapes.Count; index-- > 0; )
			{
				IShape shape = (IShape)_Shapes[index];
				if (search.Match(shape))
					return shape;
			}
			return null;
		}

		/// <summary>
		/// 
		/// </summary>
		/// <returns></returns>
		public IList FindAll()
		{
            // Shallow copy: callers may change the list freely, but the shapes themselves are
            // shared with the layer.
            return (ArrayList)_Shapes.Clone();
		}

        /// <summary>
        /// Returns true if the layer containts the given shape
        /// </summary>
        [System.Diagnostics.CodeAnalysis.SuppressMessage("Microsoft.Design", 
            "CA1011:ConsiderPassingBaseTypesAsParameters")]
        public bool Contains(IShape shape)
        {
            return _Shapes.Contains(shape);
        }

        #endregion

        #region Accessors

        /// <summary>
        /// Access the last drawing error.
        /// </summary>
        public DrawingError Error
        {
            get { return _DrawingError; }
        }

        #endregion

        #region Object methods

        /// <summary>
        /// 
        /// </summary>
        /// <returns></returns>
        public override string ToString()
        {
            return String.Format("Layer({0},{1})", Name, Count);
        }

        #endregion

        #region ISearch interface

        /// <summary>
        /// 
        /// </summary>
        public interface ISearch
        {
            /// <summary>
            /// 
            /// </summary>
            /// <param name="shape"></param>
            /// <returns></returns>
            bool Match(IShape shape);
        }

        #endregion

        #region TypeSearch class

        /// <summary>
        /// 
        /// </summary>
        public class TypeSearch : ISearch
        {
            #region Fields

            private readonly Type _Type;

            #endregion

            #region Constructors

            /// <summary>
            /// 
            /// </summary>
            /// <param name="type"></param>
            public TypeSearch(Type type)
            {
                _Type = type;
            }

            #endregion

            #region ISearch methods

            /// <summary>
            /// 
            /// </summary>
            /// <param name="shape"></param>
            /// <returns></returns>
            public bool Match(IShape shape)
            {
                // Matches the given type and anything derived from or implementing it.
                return _Type.IsAssignableFrom(shape.GetType());
            }

            #endregion
        }

        #endregion
    }
}
