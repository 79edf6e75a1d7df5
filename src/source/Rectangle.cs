using System.Drawing;

namespace LANBETRO.Utility.Geometric
{
    /// <summary>
    /// Class for defining rectangle
    /// </summary>
    public class Rectangle
    {
        /// <summary>
        /// Point of rectangle corner.
        /// </summary>
        private Point _startPoint = new Point();
        /// <summary>
        /// Point of rectangle corner.
        /// </summary>
        private Point _endPoint = new Point();

        /// <summary>
        /// Gets/sets StartPoint of rectangle.
        /// </summary>
        public Point StartPoint
        {
            get { return _startPoint; }
            set { _startPoint = value; }
        }

        /// <summary>
        /// Gets/sets EndPoint of rectangle.
        /// </summary>
        public Point EndPoint
        {
            get { return _endPoint; }
            set { _endPoint = value; }
        }

        /// <summary>
        /// Gets width of this rectangle. Just absolut value, because startPoint can be higher than endpoint.
        /// </summary>
        public int Width
        {
            get
            {
                // When both corners are at the origin the width is 0. Otherwise it is the distance
                // between the X values, whichever of them is larger.
                if ((StartPoint.IsEmpty) && (EndPoint.IsEmpty)) { return 0; }
                return System.Math.Abs(StartPoint.X - EndPoint.X);
            }
        }
        /// <summary>
        /// Gets height of this rectangle. Just absolut value, because startPoint can be higher than endpoint.
        /// </summary>
        public int Height
        {
            get
            {
                if ((StartPoint.IsEmpty) && (EndPoint.IsEmpty)) { return 0; }
                return System.Math.Abs(StartPoint.Y - EndPoint.Y);
            }
        }

        /// <summary>
        /// Defines a Rectangle. startPoint and endPoint can be any corner.
        /// </summary>
        /// <param name="startX">Specific corner 1 - X coordinate</param>
        /// <param name="startY">Specific corner 1 - Y coordinate</param>
        /// <param name="endX">Specific corner 2 - X coordinate</param>
        /// <param name="endY">Specific corner 2 - Y coordinate</param>
        public Rectangle(int startX, int startY, int endX, int endY)
        {
            StartPoint = new Point(startX, startY);
            EndPoint = new Point(endX, endY);
        }

        /// <summary>
        /// Defines a Rectangle by point and width and height.
        /// </summary>
        /// <param name="point">Any corner point.</param>
        /// <param name="width">Width</param>
        /// <param name="height">Height</param>
        public Rectangle(Point point, int width, int height)
        {
            StartPoint = point;
            // Width and height may be negative, which puts the end corner left of or above the
            // start; Width and Height still report the positive size. For example, point (10, 20)
            // with width 30 and height 40 gives end (40, 60).
            EndPoint = new Point(StartPoint.X + width, StartPoint.Y + height);
        }

        /// <summary>
        /// Move rectangle one unite to right
        /// </summary>
        /// <param name="offset">Offset, usualy width of visual object</param>
        public void MoveXOffset(int offset)
        {
            // Point is a struct, so the fields are changed in place. Changing X through the
            // StartPoint property would act on a copy and does not compile.
            _startPoint.X += offset;
            _endPoint.X += offset;
        }

        /// <summary>
        /// Move rectangle one unite lower
        /// </summary>
        /// <param name="offset">Offset, usualy height of visual object</param>
        public void MoveYOffset(int offset)
        {
            _startPoint.Y += offset;
            _endPoint.Y += offset;
        }

        /// <summary>
        /// Move rectangle n units to right
        /// </summary>
        /// <param name="n">Number of offset</param>
        public void MoveXOffsetNx(int n)
        {
            // Shifts by whole widths: with Width 30 and n = 2 both corners move 60 to the right,
            // and a negative n moves left.
            int offset = n * this.Width;
            _startPoint.X += offset;
            _endPoint.X += offset;
        }

        /// <summary>
        /// Move rectangle n units lower
        /// </summary>
        /// <param name="n">Number of offset</param>
        public void MoveYOffsetNx(int n)
        {
            int offset = n * this.Height;
            _startPoint.Y += offset;
            _endPoint.Y += offset;
        }
    }
}
