/*
 * Pushes a box collider out of solid cells of the game loop's tk2d tile map by probing sample
 * points. The horizontal checks test points on the box's left and right edges, moved by this
 * frame's x step. The vertical check scans each sample column from the box middle down, then up. A
 * hit counts only if its tile shares the row (horizontal) or column (vertical) of the tile under
 * the transform, and each check returns at its first hit, setting one contact flag and, except in
 * HandleTouchWalls, a displacement.
 */
using System;
using UnityEngine;

public class CollisionSolver
{
    public bool useScaled;

    /// <summary>
    /// Chooses the scaled or unscaled game step according to useScaled.
    /// </summary>
    public float timeStep
    {
        get
        {
            return (!useScaled) ? StateDispatcher.timeStep : StateDispatcher.scaledtimeStep;
        }
    }

    public tk2dTileMap tilemap
    {
        get
        {
            return StateDispatcher.gameLoop.tilemap;
        }
    }

    /// <summary>
    /// Uses four sample heights spaced size.x / 4 apart, clamped to stay 30% of the box height from
    /// top and bottom. At each height the left edge is tested before the right, so the left side
    /// wins a tie. Example: a 16 × 20 box at y 0 gives heights 6, 6, 8 and 12.
    /// </summary>
    public void HandleHorizontalTilemapCollision(Transform transform, BoxCollisionMask collisionBox, Vector3 velocity, out float horizontalDisplacement, ref TouchContacts contactPoints)
    {
        horizontalDisplacement = 0f;
        Vector3 position = Vector3.zero;
        Rect worldTile = default(Rect);
        int pointCount = 4;
        float deltaY = collisionBox.size.x / pointCount;
        float margin = collisionBox.size.y * 0.3f;
        float stepX = velocity.x * timeStep;
        int bodyTileX, bodyTileY;
        tilemap.GetTileAtPosition(transform.position, out bodyTileX, out bodyTileY);

        for (int i = 0; i < pointCount; i++)
        {
            position.y = Mathf.Clamp(collisionBox.rectangleCollider.y + deltaY * i, collisionBox.rectangleCollider.y + margin, collisionBox.rectangleCollider.y + collisionBox.size.y - margin);
            position.x = collisionBox.rectangleCollider.xMin + stepX;

            // An id above -1 means a tile is present; BuildTilemap clears empty cells with -1.
            int tileIdAtPosition = tilemap.GetTileIdAtPosition(position, 0);

            if (tileIdAtPosition > -1)
            {
                int tileX, tileY;
                tilemap.GetTileAtPosition(position, out tileX, out tileY);

                // Tiles in other rows than the body's tile, such as floor under the box, are not
                // treated as walls.
                if (tileY == bodyTileY)
                {
                    Vector3 tilePosition = tilemap.GetTilePosition(tileX, tileY);
                    worldTile.Set(tilePosition.x, tilePosition.y, 16f, 16f);

                    // A positive value moves the box right until its left side meets the tile's
                    // right side.
                    horizontalDisplacement = worldTile.xMax - collisionBox.rectangleCollider.xMin;
                    contactPoints.left = true;

                    return;
                }
            }

            position.x = collisionBox.rectangleCollider.xMax + stepX;
            tileIdAtPosition = tilemap.GetTileIdAtPosition(position, 0);

            if (tileIdAtPosition > -1)
            {
                int tileX2, tileY2;
                tilemap.GetTileAtPosition(position, out tileX2, out tileY2);

                if (tileY2 == bodyTileY)
                {
                    Vector3 tilePosition2 = tilemap.GetTilePosition(tileX2, tileY2);
                    worldTile.Set(tilePosition2.x, tilePosition2.y, 16f, 16f);

                    // A negative value moves the box left until its right side meets the tile's
                    // left side.
                    horizontalDisplacement = -(collisionBox.rectangleCollider.xMax - worldTile.xMin);
                    contactPoints.right = true;

                    return;
                }
            }
        }
    }

    /// <summary>
    /// Uses five columns across the box, each kept 30% of the box width from either side. In each
    /// column, six points run from the middle down through the lower half, then six from the middle
    /// up, and the first hit ends the call.
    /// </summary>
    public void HandleVerticalTilemapCollision(Transform transform, BoxCollisionMask collisionBox, Vector3 velocity, out float verticalDisplacement, ref TouchContacts contactPoints)
    {
        verticalDisplacement = 0f;
        Vector3 position = Vector3.zero;
        Rect worldTile = default(Rect);
        int columnCount = 5;
        float deltaX = collisionBox.size.x / columnCount;
        float margin = collisionBox.size.x * 0.3f;
        float middleY = collisionBox.rectangleCollider.yMin + collisionBox.rectangleCollider.size.y * 0.5f;
        int bodyTileX, bodyTileY;

        tilemap.GetTileAtPosition(transform.position, out bodyTileX, out bodyTileY);

        for (int i = 0; i < columnCount; i++)
        {
            position.x = Mathf.Clamp(collisionBox.rectangleCollider.xMin + deltaX * i, collisionBox.rectangleCollider.xMin + margin, collisionBox.rectangleCollider.xMax - margin);

            int pointCount = 6;
            // Example: a box 24 high has deltaY 2, so the downward points sit 12, 10, 8, 6, 4 and
            // 2 above yMin.
            float deltaY = collisionBox.rectangleCollider.size.y * 0.5f / pointCount;

            for (int j = 0; j < pointCount; j++)
            {
                position.y = middleY - deltaY * j;

                int tileIdAtPosition = tilemap.GetTileIdAtPosition(position, 0);

                if (tileIdAtPosition > -1)
                {
                    int tileX, tileY;
                    tilemap.GetTileAtPosition(position, out tileX, out tileY);

                    if (tileX == bodyTileX)
                    {
                        Vector3 tilePosition = tilemap.GetTilePosition(tileX, tileY);
                        worldTile.Set(tilePosition.x, tilePosition.y, 16f, 16f);
                        // Pushes the box up onto the tile's top and marks ground contact.
                        verticalDisplacement = worldTile.yMax - collisionBox.rectangleCollider.yMin;
                        contactPoints.down = true;

                        return;
                    }
                }
            }

            deltaY = (collisionBox.rectangleCollider.yMax - middleY) / pointCount;

            for (int k = 0; k < pointCount; k++)
            {
                position.y = middleY + deltaY * k;

                int tileIdAtPosition2 = tilemap.GetTileIdAtPosition(position, 0);

                if (tileIdAtPosition2 > -1)
                {
                    int tileX2, tileY2;
                    tilemap.GetTileAtPosition(position, out tileX2, out tileY2);

                    if (tileX2 == bodyTileX)
                    {
                        Vector3 tilePosition2 = tilemap.GetTilePosition(tileX2, tileY2);
                        worldTile.Set(tilePosition2.x, tilePosition2.y, 16f, 16f);
                        // Pushes the box down below the tile's bottom and marks head contact.
                        verticalDisplacement = -(collisionBox.rectangleCollider.yMax - worldTile.yMin);
                        contactPoints.up = true;

                        return;
                    }
                }
            }
        }
    }

    /// <summary>
    /// Uses the same probes as HandleHorizontalTilemapCollision, but only sets left or right
    /// contact plus canGrabWall, with no displacement.
    /// </summary>
    public void HandleTouchWalls(Transform transform, BoxCollisionMask collisionBox, Vector3 velocity, ref TouchContacts contactPoints)
    {
        Vector3 position = Vector3.zero;
        int pointCount = 4;
        float deltaY = collisionBox.size.x / pointCount;
        float margin = collisionBox.size.y * 0.3f;
        float stepX = velocity.x * timeStep;
        int bodyTileX, bodyTileY;
        tilemap.GetTileAtPosition(transform.position, out bodyTileX, out bodyTileY);

        for (int i = 0; i < pointCount; i++)
        {
            position.y = Mathf.Clamp(collisionBox.rectangleCollider.y + deltaY * i, collisionBox.rectangleCollider.y + margin, collisionBox.rectangleCollider.y + collisionBox.size.y - margin);
            position.x = collisionBox.rectangleCollider.xMin + stepX;

            int tileIdAtPosition = tilemap.GetTileIdAtPosition(position, 0);

            if (tileIdAtPosition > -1)
            {
                int tileX, tileY;
                tilemap.GetTileAtPosition(position, out tileX, out tileY);

                if (tileY == bodyTileY)
                {
                    contactPoints.left = true;
                    contactPoints.canGrabWall = true;
                    return;
                }
            }

            position.x = collisionBox.rectangleCollider.xMax + stepX;
            tileIdAtPosition = tilemap.GetTileIdAtPosition(position, 0);

            if (tileIdAtPosition > -1)
            {
                int tileX2, tileY2;
                tilemap.GetTileAtPosition(position, out tileX2, out tileY2);

                if (tileY2 == bodyTileY)
                {
                    contactPoints.right = true;
                    contactPoints.canGrabWall = true;

                    return;
                }
            }
        }
    }

    /// <summary>
    /// num3 and num4 are the crossing point's positions along the first and second segment, as
    /// fractions of each, and both must lie in 0 to 1, ends included; z is ignored. A zero
    /// denominator means parallel or collinear lines and reports false. Example: (0,0)-(2,2)
    /// against (0,2)-(2,0) gives num2 = -8 and num3 = num4 = 0.5.
    /// </summary>
    public bool LineIntersectsLine(Vector3 l1p1, Vector3 l1p2, Vector3 l2p1, Vector3 l2p2)
    {
        float num = (l1p1.y - l2p1.y) * (l2p2.x - l2p1.x) - (l1p1.x - l2p1.x) * (l2p2.y - l2p1.y);
        float num2 = (l1p2.x - l1p1.x) * (l2p2.y - l2p1.y) - (l1p2.y - l1p1.y) * (l2p2.x - l2p1.x);

        if (num2 == 0f)
        {
            return false;
        }

        float num3 = num / num2;

        num = (l1p1.y - l2p1.y) * (l1p2.x - l1p1.x) - (l1p1.x - l2p1.x) * (l1p2.y - l1p1.y);

        float num4 = num / num2;

        if (num3 < 0f || num3 > 1f || num4 < 0f || num4 > 1f)
        {
            return false;
        }

        return true;
    }

    /// <summary>
    /// Checks the four edges in turn; a segment with both ends inside the rect crosses no edge, so
    /// that case is tested last.
    /// </summary>
    public bool LineIntersectsRect(Vector3 p1, Vector3 p2, Rect r)
    {
        return this.LineIntersectsLine(p1, p2, new Vector3(r.xMin, r.yMin), new Vector3(r.xMax, r.yMin)) || this.LineIntersectsLine(p1, p2, new Vector3(r.xMax, r.yMin), new Vector3(r.xMax, r.yMax)) || this.LineIntersectsLine(p1, p2, new Vector3(r.xMax, r.yMax), new Vector3(r.xMin, r.yMax)) || this.LineIntersectsLine(p1, p2, new Vector3(r.xMin, r.yMax), new Vector3(r.xMin, r.yMin)) || (r.Contains(p1) && r.Contains(p2));
    }
}
