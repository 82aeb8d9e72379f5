using DG.Tweening;
using UnityEngine;

public  class FindLobby : MonoBehaviour, ICanvas
    {
       /// <summary>
       /// used to make and fade effect when disabling the canvas
       /// </summary>
       [SerializeField] private CanvasGroup _canvasGroup;
        
       /// <summary>
       /// The canvas which is tried to be enabled or disabled, since it is easier to know the state of it
       /// </summary>
       private Canvas _canvas;

       /// <summary>
       /// Before any method is called, the canvas variable is populated
       /// </summary>
       private void Start() => _canvas = GetComponent<Canvas>();

       /// <summary>
       /// Enables the canvas to see it in the scene when it is needed:<br/>
       /// EX: When clicking on a button, or entering in another part of the game.
       /// </summary>
       public void EnableCanvas() => _canvas.enabled = true;

       /// <summary>
       /// Disables the current canvas, adding a fade effect, to give feedback to the player.
       /// </summary>
       public void DisableCanvas()
       {
           // The canvas is switched off only after the 0.2 second fade ends. The group alpha stays
           // at 0, and EnableCanvas only changes the canvas flag.
           _canvasGroup.DOFade(0, 0.2f).OnComplete(() => _canvas.enabled = false);
       }
    }
