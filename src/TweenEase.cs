using UnityEngine;

public class OTEaseBounceOutEx : OTEase {
	public override float ease(float t,float b, float c, float d) {
		float changeValue = Mathf.Abs(c);
		// The fall ends 0.1 time units before d; the rest is spent on the bounce step and the
		// final rest.
		float _time = d - 0.1f;
		float _speed = ShowRuneMgr.getStartSpeed();
		float _gravity = ShowRuneMgr.getGravity();

		if ( t <= _time)
		{
			// Distance under constant acceleration, s = v*t + g*t*t/2, clamped to the drop; for
			// example v=2, g=4, t=0.5 gives 1.5.
			float _distance = _speed * t + 0.5f * _gravity * t * t;

			if(_distance > changeValue){
				_distance = changeValue;
			}
							
			// Mathf.Sign(c) is the sign of c, so the tile moves toward the target either way; when c ==
			// 0 the distance is clamped to 0.
			return b + Mathf.Sign(c)*_distance;
		}
		else if(t <= (_time+0.05f))
		{
			// For 0.05 time units the tile overshoots by 10 units before settling at b + c.
			return b+c + 10;
		}

		return b + c;
	}
}

public class OTEaseDown : OTEase
{	
	public override float ease(float t,float b, float c, float d) {
		float _speed = ShowRuneMgr.getStartSpeed();
		
		float _gravity = ShowRuneMgr.getGravity();
		
		// Same fall as the bounce ease, but it lands exactly at b + c with no overshoot.
		if ( t < d )
		{				
			float _distance = _speed * t + 0.5f * _gravity * t * t;

			float changeValue = Mathf.Abs(c);

			if(_distance > changeValue){
				_distance = changeValue;
			}
			
			return b + Mathf.Sign(c)*_distance;
		}

		return b + c;
	}
}
