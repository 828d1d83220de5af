/*
 * Lets a card be dragged across the UI and returns it to where the drag began unless Place has
 * locked it. The static isDragging flag is shared by all draggables and read by drop targets to
 * decide whether to highlight.
 */
using System;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;

public class Draggable : MonoBehaviour, IBeginDragHandler, IEndDragHandler, IDragHandler, IPointerDownHandler, IPointerUpHandler
{
  public static Boolean isDragging;
    private CanvasGroup canvasGroup;
    private RectTransform rectTransform;
    public Canvas canvas;
    private Vector2 startingPosition;

    public bool positioned; // Used if it has been placed by player in gameplay. 
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    void Awake()
    {

        rectTransform = GetComponent<RectTransform>();
        canvasGroup = GetComponent<CanvasGroup>();
        startingPosition = rectTransform.anchoredPosition;
        positioned = false;
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
      if (!positioned)
      {
        startingPosition = rectTransform.anchoredPosition;
        rectTransform.localScale = rectTransform.localScale * 1.15f;
        // Turning off raycast blocking lets the pointer reach the drop target under the card, so
        // that target receives OnDrop.
        canvasGroup.blocksRaycasts = false;
      }

    }

    public void OnEndDrag(PointerEventData eventData) {
      // Resets to unit scale instead of dividing out the 1.15 enlargement.
      rectTransform.localScale = Vector3.one;
      canvasGroup.blocksRaycasts = true;
      if (!positioned) {
        // Snaps back only if Place has not been called.
        rectTransform.anchoredPosition = startingPosition;
      }
      
      isDragging = false;
    }

    public void OnDrag(PointerEventData data) {
      if (!positioned) {
        // delta is in screen pixels, and dividing by scaleFactor converts it to canvas units. For
        // example, a 30 pixel move on a canvas scaled 1.5 moves the card 20 units.
        rectTransform.anchoredPosition += data.delta / canvas.scaleFactor;
      }
      
    }

    public void OnPointerDown(PointerEventData pointerEventData)
    {
        isDragging = true;
        Debug.Log(name + "Game Object Click in Progress");
    }

    public void OnPointerUp(PointerEventData pointerEventData)
    {
      isDragging = false;
      Debug.Log(name + "No longer being clicked");
    }

    public void Place()
    {
      positioned = true;
    }
}
