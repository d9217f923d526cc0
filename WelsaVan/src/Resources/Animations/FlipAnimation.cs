namespace WelsaVan.Resources.Animations;

/// <summary>
/// Turns a view about its Y axis from StartPoint to EndPoint degrees over Duration milliseconds;
/// Direction tells which way the card was swiped.
/// </summary>
public class FlipAnimation
{
    public enum FlipDirection
    {
        Left,
        Right
    }

    public FlipDirection Direction { get; set; }
    public double StartPoint { get; set; }
    public double EndPoint { get; set; }
    public uint Duration { get; set; } = 250;

    /// <summary>
    /// The view to turn; when unset, the view Animate is called on.
    /// </summary>
    public VisualElement? Target { get; set; }
}

public static class FlipAnimationExtensions
{
    public static Task Animate(this VisualElement view, FlipAnimation animation)
    {
        var target = animation.Target ?? view;
        target.RotationY = animation.StartPoint;
        return target.RotateYToAsync(animation.EndPoint, animation.Duration);
    }
}
