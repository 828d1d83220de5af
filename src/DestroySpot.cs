/*
 * Drop target that discards a dragged card. On drop it slides the card onto itself and shrinks it,
 * then destroys it and asks GameManager for a replacement card. The highlight sprite follows the
 * pointer only while Draggable reports a drag in progress.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
public class DestroySpot : MonoBehaviour, IDropHandler, IPointerEnterHandler, IPointerExitHandler
{
    public GameManager gm;
    public Image cellImage;
    public Sprite offImage;
    public Sprite onImage;

    public AudioSource sound;
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }
    public void OnDrop(PointerEventData eventData) {
        Debug.Log(name + " OnDrop");
        if (eventData.pointerDrag != null) {
          // Cleared here as well, so the enter and exit handlers stop treating the pointer as
          // dragging.
          Draggable.isDragging = false;
          GameObject card = eventData.pointerDrag;

          cellImage.sprite = offImage;
          var sequence = DOTween.Sequence();
          sequence.Append(eventData.pointerDrag.GetComponent<RectTransform>()
              .DOMove(gameObject.GetComponent<RectTransform>().position, 0.1f));
          sequence.Append(
              eventData.pointerDrag.GetComponent<RectTransform>().DOScale(0, 0.1f));
          // Destruction and the replacement wait until both 0.1-second tweens end, about 0.2
          // seconds after the drop.
          sequence.AppendCallback(() =>
              {
                sound.Play();
                Destroy(card);
                gm.CreateNewCard();
              });

          sequence.Play();

        }
    }

    public void OnPointerEnter(PointerEventData pointerEventData)
    {
        if(Draggable.isDragging)
        cellImage.sprite = onImage;
    }
    public void OnPointerExit(PointerEventData pointerEventData)
    {
        if(Draggable.isDragging)
        cellImage.sprite = offImage;
    }
    
}
