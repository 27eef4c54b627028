/*
 * Runs the bomb tutorial: it parks the automatic stickman, hides active item spawners, shows the
 * guide view and spawns one bomb on the topmost canvas. The bomb starts at the canvas's top edge,
 * directly above the player's archer. Its explosion fires onGuideCompleted and hides the guide
 * view, and OnDisable restores forGuide and the spawners.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Events;

public class BoomGuideController : MonoBehaviour
{
    public BoomController boomPrefab;
    public Transform boomGuideView;
    public UnityEvent onGuideCompleted;

    private ItemSpawnController[] itemSpawnControllers;
    private AutomaticSpawnController automaticSpawnController;
    // Start is called before the first frame update
    void Start()
    {

    }

    void OnEnable()
    {
        blockAutomaticStickman();

        itemSpawnControllers = FindObjectsOfType<ItemSpawnController>();
        foreach (var controller in itemSpawnControllers)
        {
            controller.gameObject.SetActive(false);
        }

        boomGuideView.gameObject.SetActive(true);

        var dragController = FindObjectOfType<DragConsoleController>();

        var canvases = FindObjectsOfType<Canvas>()
            .OrderBy(c => c.sortingOrder)
            .LastOrDefault().transform;
        var boom = Instantiate(boomPrefab, canvases, false);
        // As first sibling the bomb is drawn beneath that canvas's other children.
        boom.transform.SetAsFirstSibling();
        boom.onExplode.AddListener(delegate ()
        {
            this.onGuideCompleted.Invoke();
            this.boomGuideView.gameObject.SetActive(false);
        });
        // rect.max is the rect's top-right corner in local space; TransformPoint turns it into
        // world space, so only its y is used, with the archer's x and z.
        boom.transform.position = new Vector3(dragController.archerCharacter.transform.position.x,
        canvases.TransformPoint(canvases.GetComponent<RectTransform>().rect.max).y, dragController.archerCharacter.transform.position.z);
    }

    void blockAutomaticStickman()
    {
        automaticSpawnController = FindObjectOfType<AutomaticSpawnController>();
        automaticSpawnController.setOriginPosition();

        // Removes only the controller component; forGuide is set so the spawner knows a guide is
        // running.
        Destroy(automaticSpawnController.GetComponentInChildren<AutomaticStickmanController>());

        automaticSpawnController.forGuide = true;
    }

    void enableAutomaticStickman()
    {
        automaticSpawnController.forGuide = false;
    }

    void OnDisable()
    {
        enableAutomaticStickman();

        foreach (var controller in itemSpawnControllers)
        {
            if (controller != null)
            {
                controller.gameObject.SetActive(true);
            }
        }
    }
}
