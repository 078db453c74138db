/*
 * Places a plate at a counter slot that produces dishes. Create instantiates the plate, positions
 * it, and sets its sprite by level and its sorting order. MakeDish spawns a dish at dishPos, tags
 * it with the slot and starts its gathering with this plate as server. Through IDishServer the
 * dish can read the position object and clear the plate's reference.
 */
using UnityEngine;

public class CookingPlate : MonoBehaviour, IDishServer {

    public GameObject dishPos;
    private Dish dish;
    private int slotIndex;
    
    public Dish GetDish() { return dish; }
	
    public static CookingPlate Create(Vector3 pos, int slotIndex, int plateLevel, int layerOrder)
	{
        GameObject obj =
            (GameObject)GameObject.Instantiate(Resources.Load("Prefab/CoreGame/CookingPlate"));

        CookingPlate plate = obj.GetComponent<CookingPlate>();
		
        plate.gameObject.transform.position = pos;

        plate.Initiate(slotIndex, plateLevel, layerOrder);

        return plate;
	}

	private void Initiate(int _slotIndex, int plateLevel, int layerOrder)
	{
		slotIndex = _slotIndex;
        SpriteRenderer sr = this.gameObject.GetComponent<SpriteRenderer>();
        // The level is padded to two digits, so level 3 loads CookingPlate03.
        sr.sprite = Resources.Load<Sprite>(string.Format("Sprite/CoreGame/Object/CookingPlate{0:00}", plateLevel));
        sr.sortingLayerName = "Counter";
        sr.sortingOrder = layerOrder;
	}
	
	public void MakeDish(int menuIndex)
	{
        // Any earlier dish reference is overwritten without a check.
        dish = Dish.Create(menuIndex, dishPos.transform.position);
        dish.slotIndex = slotIndex;
        dish.StartGathering(this);
	}
    
    /// <summary>
    /// Explicit interface members can be reached only through an IDishServer reference.
    /// </summary>
    void IDishServer.ClearDish()
    {
        this.dish = null;
    }

    GameObject IDishServer.GetDishPositionObject()
    {
        return this.dishPos;
    }
}
