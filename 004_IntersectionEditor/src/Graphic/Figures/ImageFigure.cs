/*
 * Shows a bitmap as a rectangular figure that can be resized and rotated. The shape's render
 * transform is a group with a scale followed by the rotation. UpdateVisual resets the scale to 1
 * when KeepImageRatio is set; otherwise it sets the scale that stretches the laid-out image to the
 * figure size. SetVisible shows or hides the resize and rotate handles together with the image.
 */
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Media;
using DynamicGeometry;
using System.Windows.Media.Imaging;


namespace IntersectionEditor.Graphic.Figures
{
    public class ImageFigure : RectangularFigure<Image>
    {
        ScaleTransform scaleTransform;
        private BitmapImage bitmap;
        /// <summary>
        /// Setting it also replaces the Image shape's Source at once.
        /// </summary>
        public BitmapImage Bitmap
        {
            get { return this.bitmap; }
            set
            {
                this.bitmap = value;
                this.shape.Source = this.bitmap;
            }
        }

        public bool KeepImageRatio { get; set; }

        /// <summary>
        /// drawResizePoint is stored in the base drawResizePoints field after the bitmap is set.
        /// </summary>
        public ImageFigure(BitmapImage bitmapImage, bool drawResizePoint)
        {
            this.Bitmap = bitmapImage;
            this.drawResizePoints = drawResizePoint;
        }

        public ImageFigure(BitmapImage bitmapImage)
        {
            this.Bitmap = bitmapImage;
        }

        /// <summary>
        /// The resize points and the rotate point always take the same visibility and
        /// hit-testability as the image.
        /// </summary>
        public virtual void SetVisible(bool bIsVisible)
        {
            this.Visible = bIsVisible;
            this.IsHitTestVisible = bIsVisible;
            var objs = new List<IFigure>();

            objs.AddRange(this.resizePoints);
            objs.Add(this.rotatePoint);
            foreach (IFigure obj in objs)
            {
                obj.Visible = bIsVisible;
                obj.IsHitTestVisible = bIsVisible;
            }
        }

        /// <summary>
        /// Each transform is created and added to the group only if its field is still null. The
        /// scale is added before the rotation, so scaling applies before rotating.
        /// </summary>
        protected override Image CreateShape()
        {
            Image image = new Image();
            TransformGroup transformGroup = new TransformGroup();

            if (scaleTransform == null)
            {
                scaleTransform = new ScaleTransform();
                transformGroup.Children.Add(scaleTransform);
            }

            if (rotateTransform == null)
            {
                rotateTransform = new RotateTransform();
                transformGroup.Children.Add(rotateTransform);
            }

            image.RenderTransform = transformGroup;

            return image;
        }

        /// <summary>
        /// Scales about the image's centre, taken from its laid-out size.
        /// </summary>
        public override void UpdateVisual()
        {
            base.UpdateVisual();
            this.scaleTransform.CenterX = this.shape.ActualWidth / 2;
            this.scaleTransform.CenterY = this.shape.ActualHeight / 2;

            if (this.KeepImageRatio)
            {
                this.scaleTransform.ScaleX = 1;
                this.scaleTransform.ScaleY = 1;
            }
            else
            {
                // Stretches the laid-out image to the figure size, e.g. Width 200 with ActualWidth
                // 100 gives ScaleX 2. Before layout ActualWidth is 0 and the scale is left as it is.
                if (this.shape.ActualWidth > 0 && this.shape.ActualHeight > 0)
                {
                    this.scaleTransform.ScaleX = this.shape.Width / this.shape.ActualWidth;
                    this.scaleTransform.ScaleY = this.shape.Height / this.shape.ActualHeight;
                }
            }
        }
    }
}
