// Stand-in for DynamicGeometry: the helper extensions (Extensions, PointExtensions, IFigureExtensions), DependencyAlgorithms and Check, written from this repository's callers.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;

namespace DynamicGeometry
{
    public static class Extensions
    {
        /// <summary>
        /// True for null or no items.
        /// </summary>
        public static bool IsEmpty<T>(this IEnumerable<T> items)
        {
            return items == null || !items.Any();
        }

        public static bool IsEmpty(this string text)
        {
            return string.IsNullOrEmpty(text);
        }

        public static bool NonEmpty<T>(this IEnumerable<T> items)
        {
            return !items.IsEmpty();
        }

        public static void AddRange<T>(this ICollection<T> collection, IEnumerable<T> items)
        {
            foreach (T item in items.ToList())
            {
                collection.Add(item);
            }
        }

        public static void Add<T>(this ICollection<T> collection, params T[] items)
        {
            collection.AddRange(items);
        }

        public static void ForEach<T>(this IEnumerable<T> items, Action<T> action)
        {
            foreach (T item in items.ToList())
            {
                action(item);
            }
        }

        /// <summary>
        /// Places the element on its canvas so that its centre is at the physical point.
        /// </summary>
        public static void CenterAt(this FrameworkElement element, Point center)
        {
            element.Measure(new Size(double.PositiveInfinity, double.PositiveInfinity));
            Canvas.SetLeft(element, center.X - element.DesiredSize.Width / 2);
            Canvas.SetTop(element, center.Y - element.DesiredSize.Height / 2);
        }
    }

    public static class PointExtensions
    {
        public static Point Plus(this Point point, Point offset)
        {
            return new Point(point.X + offset.X, point.Y + offset.Y);
        }

        public static Point Minus(this Point point, Point other)
        {
            return new Point(point.X - other.X, point.Y - other.Y);
        }

        /// <summary>
        /// The opposite point, (-x, -y).
        /// </summary>
        public static Point Minus(this Point point)
        {
            return new Point(-point.X, -point.Y);
        }
    }

    public static class IFigureExtensions
    {
        /// <summary>
        /// The position of the figure's dependency at the index, which must be a point.
        /// </summary>
        public static System.Windows.Point Point(this IFigure figure, int index)
        {
            return ((IPoint)figure.Dependencies[index]).Coordinates;
        }

        /// <summary>
        /// Moves each item by the logical offset.
        /// </summary>
        public static void Move(IEnumerable<IMovable> items, System.Windows.Point offset)
        {
            foreach (IMovable item in items.ToList())
            {
                item.MoveTo(item.Coordinates.Plus(offset));
            }
        }

        public static void RecalculateAndUpdateVisual(this IFigure figure)
        {
            figure.Recalculate();
            figure.UpdateVisual();
        }

        /// <summary>
        /// Recalculates and redraws every figure that depends on this one, directly or through
        /// others, dependencies first.
        /// </summary>
        public static void RecalculateAllDependents(this IFigure figure)
        {
            List<IFigure> order = DependencyAlgorithms.FindDescendants(f => f.Dependents, new[] { figure });
            order.Reverse();
            foreach (IFigure dependent in order.Where(f => f != figure))
            {
                dependent.RecalculateAndUpdateVisual();
            }
        }

        /// <summary>
        /// Makes the figures that depend on this one depend on the replacement instead.
        /// </summary>
        public static void SubstituteWith(this IFigure figure, IFigure replacement)
        {
            foreach (IFigure dependent in figure.Dependents.ToList())
            {
                IList<IFigure> dependencies = dependent.Dependencies;
                for (int i = 0; i < dependencies.Count; i++)
                {
                    if (dependencies[i] == figure)
                    {
                        dependencies[i] = replacement;
                    }
                }
                if (!replacement.Dependents.Contains(dependent))
                {
                    replacement.Dependents.Add(dependent);
                }
            }
            figure.Dependents.Clear();
        }
    }

    /// <summary>
    /// Walks the graph that a function from an item to its neighbours (dependencies or
    /// dependents) describes.
    /// </summary>
    public static class DependencyAlgorithms
    {
        /// <summary>
        /// The items reached from the item that have no neighbours: the item itself if it has
        /// none. Following dependencies these are the free points a figure is built on.
        /// </summary>
        public static IEnumerable<T> FindRoots<T>(Func<T, IEnumerable<T>> getNeighbours, T item)
        {
            var roots = new List<T>();
            var visited = new HashSet<T>();
            var pending = new Stack<T>();
            pending.Push(item);
            while (pending.Count > 0)
            {
                T current = pending.Pop();
                if (!visited.Add(current))
                {
                    continue;
                }
                var neighbours = (getNeighbours(current) ?? Enumerable.Empty<T>()).ToList();
                if (neighbours.Count == 0)
                {
                    roots.Add(current);
                }
                foreach (T neighbour in neighbours)
                {
                    pending.Push(neighbour);
                }
            }
            return roots;
        }

        /// <summary>
        /// The roots and every item reached from them, each once, every item after all items
        /// reached from it; reversed, the list puts each item before the items reached from it.
        /// </summary>
        public static List<T> FindDescendants<T>(Func<T, IEnumerable<T>> getNeighbours, IEnumerable<T> roots)
        {
            var result = new List<T>();
            var visited = new HashSet<T>();
            foreach (T root in roots)
            {
                Visit(root, getNeighbours, visited, result);
            }
            return result;
        }

        private static void Visit<T>(T item, Func<T, IEnumerable<T>> getNeighbours, HashSet<T> visited, List<T> result)
        {
            if (!visited.Add(item))
            {
                return;
            }
            foreach (T neighbour in getNeighbours(item) ?? Enumerable.Empty<T>())
            {
                Visit(neighbour, getNeighbours, visited, result);
            }
            result.Add(item);
        }
    }

    public static class Check
    {
        /// <summary>
        /// Throws <see cref="ArgumentNullException"/> when the value is null.
        /// </summary>
        public static void NotNull(object value)
        {
            if (value == null)
            {
                throw new ArgumentNullException(nameof(value));
            }
        }
    }
}
