/*
 * Holds the map layer and its spot containers, and moves the layer vertically within the bounds of
 * its background.
 */
using UnityEngine;

public class StageLayer : MonoBehaviour {
    public SpriteRenderer layerBackground;
    public GameObject spotPosList;
    public GameObject treasureSpotList;
    public GameObject piggyBankSpotList;
    public StageLayer() { }

    public void Start()
    {
	
    }

    public void ChangeLayerPos(Vector3 newPos)
    {
        float top = 0;
        // Example: a background y scale of 3000 with a screen height of 1280 gives a lowest y of
        // -17.2, while the highest is 0.
        float bottom = -((layerBackground.transform.localScale.y-YATAI.Common.SCREEN_HEIGHT)*0.01f);

        if(newPos.y > top)
            newPos.y = top;
        if(newPos.y < bottom)
            newPos.y = bottom;

        gameObject.transform.position = newPos;
    }
}
