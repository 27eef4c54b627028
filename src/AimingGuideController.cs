/*
 * Runs the aiming tutorial: on enable it parks the automatic stickman, hides every active item
 * spawner, shows the guide popup and turns on the drag console's guide. It then listens to the
 * player archer's arrow hits. A hit whose collider has a StickmanArcherController in its parents
 * fires onGuideCompleted and ends the guide; any other hit shows the popup again. OnDisable undoes
 * each step, so the hitDelegate stored in the field must be the instance that was added.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;

public class AimingGuideController : MonoBehaviour
{
    public Popup aimingGuideView;
    public UnityEvent onGuideCompleted;

    DragConsoleController dragConsoleController;
    private UnityAction<float, ArrowController, UnityEngine.Collision2D> hitDelegate;

    private ItemSpawnController[] itemSpawnControllers;
    private AutomaticSpawnController automaticSpawnController;
    /// <summary>
    /// Gives hitDelegate a no-op value before any guide is enabled, so the field is never null when
    /// it is passed to RemoveListener.
    /// </summary>
    public AimingGuideController()
    {
        hitDelegate = (float d, ArrowController ac, UnityEngine.Collision2D collision) => {};
    }

    void Awake()
    {

    }

    void OnEnable()
    {
        blockAutomaticStickman();
        enablePlayerGuide();

        // FindObjectsOfType returns only active spawners, so only those hidden here are
        // re-activated in OnDisable.
        itemSpawnControllers = FindObjectsOfType<ItemSpawnController>();
        foreach (var controller in itemSpawnControllers)
        {
            controller.gameObject.SetActive(false);
        }

        aimingGuideView.show();
    }

    void enablePlayerGuide()
    {
        dragConsoleController = FindObjectOfType<DragConsoleController>();
        dragConsoleController.showGuide = true;
        // Stored in the field rather than passed inline so RemoveListener in disablePlayerGuide
        // can match this exact delegate instance.
        hitDelegate = delegate (float dist, ArrowController hit, UnityEngine.Collision2D collision)
        {
            var stickmanArcherController = collision.collider.GetComponentInParent<StickmanArcherController>();
            var isEnemyDead = stickmanArcherController != null;
            if(isEnemyDead)
            {
                this.onGuideCompleted.Invoke();
                disablePlayerGuide();
            }
            else
            {
                this.aimingGuideView.show();
            }
        };
        dragConsoleController.archerCharacter.archer.onArrowHit.AddListener(hitDelegate);
    }

    void disablePlayerGuide()
    {
        dragConsoleController.showGuide = false;
        dragConsoleController.archerCharacter.archer.onArrowHit.RemoveListener(hitDelegate);
    }

    void blockAutomaticStickman()
    {
        automaticSpawnController = FindObjectOfType<AutomaticSpawnController>();
        automaticSpawnController.setOriginPosition();
        var stickman = automaticSpawnController.GetComponentInChildren<AutomaticStickmanController>();
        stickman.archer.archer.idle();
        // Runs on this component rather than on the stickman controller, which is destroyed just
        // below; it re-sends idle over roughly two tenths of a second plus two frame ends.
        StartCoroutine(idleStickman(stickman.archer.archer));

        // Destroys only the AutomaticStickmanController component; the stickman GameObject stays
        // in the scene.
        Destroy(stickman);

        automaticSpawnController.forGuide = true;
    }

    IEnumerator idleStickman(StickmanArcherController archer)
    {
        archer.idle();
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        archer.idle();
        yield return new WaitForSeconds(0.1f);
        yield return new WaitForEndOfFrame();
        archer.idle();
    }

    void enableAutomaticStickman()
    {
        automaticSpawnController.forGuide = false;
    }

    void OnDisable()
    {
            enableAutomaticStickman();
            disablePlayerGuide();
            if(this.aimingGuideView != null && this.aimingGuideView.gameObject.activeInHierarchy)
            {
                this.aimingGuideView.hide();
            } 


        // Spawners destroyed since OnEnable compare equal to null under Unity's operator and are
        // skipped.
        foreach (var controller in itemSpawnControllers)
        {
            if(controller != null)
            {
                controller.gameObject.SetActive(true);
            }
        }
    }
}
