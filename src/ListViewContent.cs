//----------------------------------------------
//            ListViewContent
//----------------------------------------------
using UnityEngine;
/// <summary>
/// Passes NGUI hover and drag events received on this object to a ListView. The list comes from the
/// inspector field; failing that, Awake takes it from the serialized panel (adding a ListView there
/// if none exists) and clears the panel field. If still unset, Start looks for the nearest ListView
/// among the parents.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("U2D/UI/ListView Content")]
public class ListViewContent : MonoBehaviour
{
    public ListView listView;
    [HideInInspector][SerializeField] UIPanel panel;

    void Awake()
    {
        if (panel != null)
        {
            if (listView == null)
            {
                listView = panel.GetComponent<ListView>();
                if (listView == null)
                    listView = panel.gameObject.AddComponent<ListView>();
            }
            panel = null;
        }
    }

    void Start()
    {
        if (listView == null)
        {
            listView = NGUITools.FindInParents<ListView>(gameObject);
        }
    }

    void OnHover(bool isHover)
    {
        // Events pass only while this component is enabled and its object is active.
        if (enabled && NGUITools.GetActive(gameObject) && listView != null)
        {
            listView.Hover(isHover);
        }
    }

    void OnDrag(Vector2 delta)
    {
        if (enabled && NGUITools.GetActive(gameObject) && listView != null)
        {
            listView.Drag(delta);
        }
    }
}
