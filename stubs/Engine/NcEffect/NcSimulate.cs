// Stand-in for the effects package's NcSimulate: moves its object from m_StartPos toward m_EndPos,
// starting at m_fSpeed and speeding up by m_fa each second, reports each new position through
// m_onUpdatePos and calls m_onFinish once on arrival. A placeholder object answers
// GetComponent<NcSimulate>() with a new one, as the effect prefab would carry it.
using System.Runtime.CompilerServices;
using UnityEngine;

public class NcSimulate : MonoBehaviour
{
	public enum MODE_TYPE
	{
		MT_TRACKING_AS_POS,
	}

	public delegate bool OnUpdatePos(GameObject gameObject, Vector2 newPos);

	public delegate void OnFinish(GameObject gameObject);

	public Vector3 m_StartPos;
	public Vector3 m_EndPos;
	public float m_fSpeed;
	public float m_fa;
	public MODE_TYPE m_Mode;
	public OnUpdatePos m_onUpdatePos;
	public OnFinish m_onFinish;

	private Vector3 pos;
	private float speed;
	private bool finished;

	public void Init()
	{
		pos = m_StartPos;
		speed = m_fSpeed;
		finished = false;
	}

	private void Update()
	{
		if (finished)
		{
			return;
		}
		speed += m_fa * Time.deltaTime;
		pos = Vector3.MoveTowards(pos, m_EndPos, speed * Time.deltaTime);
		if (m_onUpdatePos != null)
		{
			m_onUpdatePos(gameObject, pos);
		}
		if (pos == m_EndPos)
		{
			finished = true;
			enabled = false;
			if (m_onFinish != null)
			{
				m_onFinish(gameObject);
			}
		}
	}

	internal override void CopiedFrom(Component original)
	{
		m_onUpdatePos = null;
		m_onFinish = null;
	}

#pragma warning disable CA2255 // the engine registers its toolkits when it loads
	[ModuleInitializer]
#pragma warning restore CA2255
	internal static void Register()
	{
		Placeholder.AutoComponentTypes.Add(t => t == typeof(NcSimulate));
	}
}
