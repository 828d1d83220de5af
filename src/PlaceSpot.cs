/*
 * Makes a board cell a drop target. While a card is dragged, entering the cell lights it on or
 * bad, depending on whether CanPlaceCard accepts the card, and leaving clears the light. A drop
 * first clears the light, then asks the cell to take the card. If the cell takes it, the card is
 * marked placed, slides onto the cell over 0.1 s and a new card is dealt.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class PlaceSpot : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    public GameManager gm;

    public void OnDrop(PointerEventData eventData)
    {
      Debug.Log(name + " OnDrop");
      BoardCell cell = GetComponent<BoardCell>();
      cell.TurnOff();
      if (eventData.pointerDrag != null && cell.PlaceCard(eventData.pointerDrag))
      {
        eventData.pointerDrag.GetComponent<Draggable>().Place();
        eventData.pointerDrag.GetComponent<RectTransform>().DOMove(GetComponent<RectTransform>().position, 0.1f);
        gm.CreateNewCard();
      }
    }

    public void OnPointerEnter(PointerEventData pointerEventData)
    {
      BoardCell cell = GetComponent<BoardCell>();
      if (Draggable.isDragging)
      {
        if (cell.CanPlaceCard(pointerEventData.pointerDrag))
        {
          cell.TurnOn();
        }
        else
        {
          cell.TurnBad();
        }
      }
    }

    public void OnPointerExit(PointerEventData pointerEventData)
    {
      if (Draggable.isDragging)
      {
        GetComponent<BoardCell>().TurnOff();
      }
    }
}
