/*
 * Carries a location-plan bitmap together with its placement. Size, position and rotation are set
 * after construction through setters that return the same instance, so a sender can chain them, as
 * in new message(image).SetSize(w, h).SetCoordinate(x, y).SetRotation(r). Only ImageFilePath has a
 * public setter, and values never set stay at 0 or null.
 */
using Common.EventMessages;
using System.Windows.Media.Imaging;

namespace IntersectionEditor.EventMessages
{
    public class AddLocationPlanImageEventMessage : AbstractEventMessage
    {
        public readonly BitmapImage BitmapImage;

        public double ActualWidth { get; private set; }
        public double ActualHeight { get; private set; }

        public double ActualX { get; private set; }
        public double ActualY { get; private set; }

        public double Rotation { get; private set; }

        public string ImageFilePath { get; set; }

        public AddLocationPlanImageEventMessage(BitmapImage image)
        {
            BitmapImage = image;
        }

        public AddLocationPlanImageEventMessage SetSize(double actualWidth, double actualHeight)
        {
            ActualWidth = actualWidth;
            ActualHeight = actualHeight;
            return this;
        }

        public AddLocationPlanImageEventMessage SetCoordinate(double actualX, double actualY)
        {
            ActualX = actualX;
            ActualY = actualY;
            return this;
        }

        public AddLocationPlanImageEventMessage SetRotation (double rotation)
        {
            Rotation = rotation;
            return this;
        }
    }
}
