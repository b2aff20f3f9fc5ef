/*
 * Marks a spot that holds at most one Prop. Choose opens the shop's prop list for this placer.
 * PlaceProp destroys any earlier prop, then moves the new one onto the placer. ResetProp respawns
 * the current prop by its id through GameController.
 */
using UnityEngine;

public class PropPlacer : MonoBehaviour
{
    private Prop currentProp;
    private GameController gameController;

    private void Awake()
    {
        gameController = GameController.instance;
    }

    public void Choose()
    {
        gameController.ingameShopUI.showList(SHOP_TYPE.PROP, this);
    }

    public void PlaceProp(Prop p)
    {
        RemoveProp();
        if (p != null)
        {
            p.transform.position = transform.position;
        }
        
        currentProp = p;
        
    }

    public void RemoveProp()
    {
        if (currentProp != null)
        {
            Destroy(currentProp.gameObject);
        }
        currentProp = null;
    }

    public void ResetProp()
    {
        if(currentProp != null)
        {
            // The id must be read first, because RemoveProp destroys the prop and clears
            // currentProp.
            int id  = currentProp.id;
            RemoveProp();
            gameController.placeProp(id,this);
        }
    }

    public void Show()
    {
        gameObject.SetActive(true);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
