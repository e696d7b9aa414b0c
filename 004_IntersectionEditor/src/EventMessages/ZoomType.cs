/*
 * Names zoom requests: zoom in, zoom out, or fit.
 */
namespace IntersectionEditor.EventMessages
{
    public enum ZoomType { ZoomIn, ZoomOut, ZoomFit }
}
