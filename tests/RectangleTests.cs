/*
 * Checks Rectangle's constructors and offset moves with concrete points. The four-int constructor
 * takes two corners, and Width and Height are their absolute differences, so corners (110,70) and
 * (10,20) give a 100 by 50 rectangle.
 */
using Point = System.Drawing.Point;

using LANBETRO.Utility.Geometric;
using Xunit;

namespace LANBETRO.Tests
{
    public class RectangleTests
    {
        [Fact]
        public void SizeIsAbsoluteAndMovesShiftBothCorners()
        {
            Assert.Equal(new Point(40, 60), new Rectangle(new Point(10, 20), 30, 40).EndPoint);

            var rect = new Rectangle(110, 70, 10, 20);
            Assert.Equal(100, rect.Width);
            Assert.Equal(50, rect.Height);

            rect.MoveXOffset(5);
            rect.MoveYOffset(-5);
            Assert.Equal(new Point(115, 65), rect.StartPoint);
            Assert.Equal(new Point(15, 15), rect.EndPoint);

            // Nx moves shift both corners by a multiple of the size: 2 × width 100 adds 200 to X,
            // and 1 × height 50 adds 50 to Y.
            rect.MoveXOffsetNx(2);
            rect.MoveYOffsetNx(1);
            Assert.Equal(new Point(315, 115), rect.StartPoint);
            Assert.Equal(new Point(215, 65), rect.EndPoint);

            var atOrigin = new Rectangle(0, 0, 10, 20);
            atOrigin.MoveXOffsetNx(1);
            atOrigin.MoveYOffsetNx(1);
            Assert.Equal(new Point(10, 20), atOrigin.StartPoint);
            Assert.Equal(new Point(20, 40), atOrigin.EndPoint);
        }
    }
}
