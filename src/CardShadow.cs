/*
 * Moves, rotates, resizes and retextures a projector shadow every frame to follow a card's
 * container transform, after the card has moved for that frame. The container's x scale picks both
 * the shadow offset and which of the frames textures is used.
 */
using UnityEngine;

public class CardShadow : MonoBehaviour
{
    public Texture2D[] frames;
    public Transform transformContainer;

    private int frameIndex;
    private Projector projector;
    private MeshRenderer _meshRenderer;
    private float delta = 100.0f;

    void Start()
    {
        projector = GetComponent<Projector>();
        // The material is copied so SetTexture and the later changes affect only this projector,
        // not others sharing the material.
        projector.material = new Material(projector.material);
    }

    void LateUpdate()
    {
        Vector3 e = transformContainer.position;
        float size = transformContainer.localScale.x;
        // At scale 0.547 the shadow sits under the card, and at scale 1 it shifts 45.3 units down
        // and left.
        e.x -= delta * (size - 0.547f);
        e.y -= delta * (size - 0.547f);

        // Example: scale 1 gives frame 0, and scale 0.547 gives floor(6.12) = 6. Clamping keeps
        // the index within the first seven frames, so frames needs at least seven entries.
        frameIndex = Mathf.FloorToInt((1f - size) * 13.5f);
        frameIndex = Mathf.Clamp(frameIndex, 0, 6);

        projector.material.SetTexture("_ShadowTex", frames[frameIndex]);

        e.z += 90.0f + 1.0f;

        transform.position = e;

        float yAngle = (transformContainer.eulerAngles.y + 360.0f) % 360.0f;
        // A yaw near 180 means the card is flipped, so the z rotation is mirrored.
        if (yAngle > 175.0f && yAngle < 185.0f)
        {
            transform.rotation = Quaternion.Euler(0.0f, 0.0f, -transformContainer.eulerAngles.z);
        }
        else
        {
            transform.rotation = Quaternion.Euler(0.0f, 0.0f, transformContainer.eulerAngles.z);
        }

        #region AspectRatio

        float angleZDeg = transformContainer.eulerAngles.z;
        float sinAngleZ = Mathf.Sin(angleZDeg * Mathf.Deg2Rad);
        float aspect = 0.0f;
        float projectorRotationAngleDeg = (transformContainer.eulerAngles.x + 360.0f) % 360.0f;

        if (Mathf.Abs(sinAngleZ) > 0.5f)
        {
            aspect = Mathf.Sin(projectorRotationAngleDeg * Mathf.Deg2Rad);
            // Both branches give 1 - |sin|, and the x angle is used once the card is turned more
            // than 30 degrees about z.
            aspect = aspect > 0 ? 1f - aspect : aspect + 1f;
        }
        else
        {
            aspect = Mathf.Sin(yAngle * Mathf.Deg2Rad);
            aspect = aspect > 0 ? 1f - aspect : aspect + 1f;
        }
        projector.aspectRatio = aspect;

        #endregion

        projector.orthographicSize = size*195f;
    }
}
