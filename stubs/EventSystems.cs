// Stand-in for Unity's UnityEngine.EventSystems: only the members this game calls.
namespace UnityEngine.EventSystems;

/// <summary>
/// This stub is built with no arguments and holds only two fields, while Unity's constructor takes
/// an EventSystem.
/// </summary>
public class PointerEventData
{
    public GameObject pointerDrag;
    public Vector2 delta;
}

public interface IPointerDownHandler
{
    void OnPointerDown(PointerEventData eventData);
}

public interface IPointerUpHandler
{
    void OnPointerUp(PointerEventData eventData);
}

public interface IBeginDragHandler
{
    void OnBeginDrag(PointerEventData eventData);
}

public interface IDragHandler
{
    void OnDrag(PointerEventData eventData);
}

public interface IEndDragHandler
{
    void OnEndDrag(PointerEventData eventData);
}

public interface IDropHandler
{
    void OnDrop(PointerEventData eventData);
}

public interface IPointerEnterHandler
{
    void OnPointerEnter(PointerEventData eventData);
}

public interface IPointerExitHandler
{
    void OnPointerExit(PointerEventData eventData);
}
