using System.Collections.Generic;
using UnityEngine;

public class BackgroundSystem
{
    public bool skipSystem;
    private float speedMax;
    private List<SpriteRenderer> layers;
    private SpriteRenderer bottom;
    private float crawlModifier = 1f;
    private float[] crawlSpeeds = new float[] { 0.22f, 0.8f, 0.18f, 0.15f };

    public BackgroundSystem()
    {
        layers = new List<SpriteRenderer>();
    }

    public void SetUpBackground(float width, string area)
    {
        GameObject gameObject = new GameObject("Batched");
        UnityEngine.Rendering.SortingGroup component = gameObject.AddComponent<UnityEngine.Rendering.SortingGroup>();
        component.sortingLayerName = "Default";
        component.sortingOrder = -40;
        layers = new List<SpriteRenderer>();

        string text = "NegaJail";
        if (area.Contains("Aviary"))
        {
            text = "Aviary";
        }
        else if (area.Contains("Ultra"))
        {
            text = "UltraLightCity";
        }

        string text2 = "AreasData/" + text + "/Background/";
        string text3 = text2 + "Layer_";

        for (int i = 0; i < 4; i++)
        {
            SpriteRenderer spriteRenderer = UnityEngine.Object.Instantiate(Resources.Load<SpriteRenderer>(text3 + (i + 1)), Vector3.zero, Quaternion.identity);
            spriteRenderer.size = new Vector2(width + width, 280f);
            spriteRenderer.transform.position = new Vector3(spriteRenderer.transform.position.x, 20f, 10f);
            spriteRenderer.sortingOrder = -400 - i;

            layers.Add(spriteRenderer);
            spriteRenderer.transform.parent = component.transform;
        }

        bottom = UnityEngine.Object.Instantiate(Resources.Load<SpriteRenderer>(text2 + "bottom"), Vector3.zero, Quaternion.identity);
        bottom.transform.parent = component.transform;

        Vector3 position = bottom.transform.position;
        position.z = 0f;
        position.y = 16f;
        bottom.sortingLayerName = "Objects";
        bottom.sortingOrder = 390;

        int num = 50;
        if (area.Contains("Aviary"))
        {
            num = 51;
        }
        else if (area.Contains("Ultra"))
        {
            num = 48;
        }

        bottom.size = new Vector3(width, num);
        bottom.transform.position = position;

        GameObject gameObject2 = GameObject.FindGameObjectWithTag("ObjectsSortGroup");
        layers[1].transform.parent = gameObject2.transform;

        Vector3 position2 = layers[1].transform.position;
        position2.y = -107f;
        position2.z = 0f;
        layers[1].sortingLayerName = "Objects";
        layers[1].sortingOrder = 400;
        layers[1].color = new Color(1f, 1f, 1f, 0.5f);
        layers[1].transform.position = position2;
    }

    public void Update(Vector3 moveVelocity)
    {
        if (skipSystem)
        {
            return;
        }

        moveVelocity.x *= 37f;

        if (Mathf.Abs(moveVelocity.x) > speedMax)
        {
            for (int i = 0; i < layers.Count; i++)
            {
                Vector3 position = layers[i].transform.position;
                Vector3 vector = position - moveVelocity * crawlSpeeds[i] * crawlModifier * StateDispatcher.timeStep;
                vector.y = position.y;
                layers[i].transform.position = vector;
            }
        }
    }
}
