/*
 * Builds a parallax background for an area and scrolls it against movement. SetUpBackground picks
 * an area folder from the area string. It loads four layer sprites and a bottom strip from
 * Resources under a new sorting group, then moves the second layer into the scene's
 * ObjectsSortGroup as a half-transparent overlay drawn among objects. Update slides each layer
 * opposite the scaled velocity at that layer's rate in crawlSpeeds, so crawlSpeeds needs an entry
 * for every layer in the list.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundSystem
{
    public bool skipSystem;
    private float speedMax;
    private List<SpriteRenderer> layers;
    private SpriteRenderer bottom;
    private float crawlModifier = 1f;
    /// <summary>
    /// One speed factor per layer, indexed like layers; index 1, the overlay layer, moves fastest.
    /// </summary>
    private float[] crawlSpeeds = new float[] { 0.22f, 0.8f, 0.18f, 0.15f };

    public BackgroundSystem()
    {
        layers = new List<SpriteRenderer>();
    }

    public void SetUpBackground(float width, string area)
    {
        GameObject gameObject = new GameObject("Batched");
        UnityEngine.Rendering.SortingGroup sortingGroup = gameObject.AddComponent<UnityEngine.Rendering.SortingGroup>();
        sortingGroup.sortingLayerName = "Default";
        sortingGroup.sortingOrder = -40;
        layers = new List<SpriteRenderer>();

        // Falls back to NegaJail unless the name contains Aviary or Ultra; Aviary is tested first,
        // so a name containing both uses Aviary.
        string areaName = "NegaJail";
        if (area.Contains("Aviary"))
        {
            areaName = "Aviary";
        }
        else if (area.Contains("Ultra"))
        {
            areaName = "UltraLightCity";
        }

        string backgroundPath = "AreasData/" + areaName + "/Background/";
        string layerPath = backgroundPath + "Layer_";

        for (int i = 0; i < 4; i++)
        {
            SpriteRenderer spriteRenderer = UnityEngine.Object.Instantiate(Resources.Load<SpriteRenderer>(layerPath + (i + 1)), Vector3.zero, Quaternion.identity);
            // Each layer spans twice the area width, at a fixed height of 280.
            spriteRenderer.size = new Vector2(width + width, 280f);
            spriteRenderer.transform.position = new Vector3(spriteRenderer.transform.position.x, 20f, 10f);
            // Gives sorting orders -400 to -403, so earlier layers draw in front of later ones.
            spriteRenderer.sortingOrder = -400 - i;

            layers.Add(spriteRenderer);
            spriteRenderer.transform.parent = sortingGroup.transform;
        }

        bottom = UnityEngine.Object.Instantiate(Resources.Load<SpriteRenderer>(backgroundPath + "bottom"), Vector3.zero, Quaternion.identity);
        bottom.transform.parent = sortingGroup.transform;

        Vector3 position = bottom.transform.position;
        position.z = 0f;
        position.y = 16f;
        bottom.sortingLayerName = "Objects";
        bottom.sortingOrder = 390;

        int bottomHeight = 50;
        if (area.Contains("Aviary"))
        {
            bottomHeight = 51;
        }
        else if (area.Contains("Ultra"))
        {
            bottomHeight = 48;
        }

        bottom.size = new Vector2(width, bottomHeight);
        bottom.transform.position = position;

        // An object tagged ObjectsSortGroup must exist in the scene, because its transform is used
        // at once; layer index 1 leaves the background group here and is drawn on the Objects
        // layer.
        GameObject objectsSortGroup = GameObject.FindGameObjectWithTag("ObjectsSortGroup");
        layers[1].transform.parent = objectsSortGroup.transform;

        Vector3 layerPosition = layers[1].transform.position;
        layerPosition.y = -107f;
        layerPosition.z = 0f;
        layers[1].sortingLayerName = "Objects";
        layers[1].sortingOrder = 400;
        layers[1].color = new Color(1f, 1f, 1f, 0.5f);
        layers[1].transform.position = layerPosition;
    }

    public void Update(Vector3 moveVelocity)
    {
        if (skipSystem)
        {
            return;
        }

        // Example: an x velocity of 2 becomes 74; with crawlModifier 1, layer 0 then moves by 74 ×
        // 0.22 × timeStep per call, in the opposite direction.
        moveVelocity.x *= 37f;

        if (Mathf.Abs(moveVelocity.x) > speedMax)
        {
            for (int i = 0; i < layers.Count; i++)
            {
                Vector3 position = layers[i].transform.position;
                Vector3 scrolledPosition = position - moveVelocity * crawlSpeeds[i] * crawlModifier * StateDispatcher.timeStep;
                // y is restored, so only the x part (and any z part) of the velocity scrolls the
                // layer.
                scrolledPosition.y = position.y;
                layers[i].transform.position = scrolledPosition;
            }
        }
    }
}
