// Stand-in for the Orthello 2D toolkit's easing base class: ease(t, b, c, d) gives the value at
// time t of d for a change c from b; the toolkit's own curve is linear.
public class OTEase
{
	public virtual float ease(float t, float b, float c, float d)
	{
		return d <= 0 ? b + c : b + c * (t / d);
	}
}
