/// <summary>
/// Unity components for a touch-screen interface, each working on its own with no shared state.
/// AimingButton fits a GUITexture to the screen every frame and swaps its texture when touched.
/// GUItextreg scales a GUIText's offset and font once from an 800 by 480 reference layout. swipe
/// moves its object one unit per frame while the first touch is dragged past a threshold, and
/// swipe1 records where the first touch began.
/// </summary>
[System.Serializable]
public class _GUIClasses : UnityEngine.MonoBehaviour {
}
[System.Serializable]
[UnityEngine.RequireComponent(typeof(UnityEngine.GUITexture))]
[UnityEngine.ExecuteInEditMode]
public class AimingButton : UnityEngine.MonoBehaviour {
    public UnityEngine.Texture2D AimTexture;
    public UnityEngine.Texture2D AimNot;
    public float posx;
    public float posy;
    public float wid;
    public float heig;
    private int touchCount;
    /// <summary>
    /// The inset is rebuilt every frame from screen size. On a 1280 px wide screen with wid 10, the
    /// width is 128 px. Screen.width / 2 is integer division before dividing by posx, so posx 4
    /// gives x = 640 / 4 = 160. A zero divisor gives an infinite float rather than an exception.
    /// </summary>
    public virtual void Update() {
        int i;
        UnityEngine.Touch touch;
        float width = UnityEngine.Screen.width / wid;
        // pixelInset returns a Rect struct, so each change goes into a local copy that is then
        // assigned back. Editing the returned value directly would not reach the component.
        UnityEngine.Rect rectl = GetComponent<UnityEngine.GUITexture>().pixelInset;
        float height;
        rectl.width = width;
        GetComponent<UnityEngine.GUITexture>().pixelInset = rectl;
        height = UnityEngine.Screen.height / heig;
        UnityEngine.Rect rectl2 = GetComponent<UnityEngine.GUITexture>().pixelInset;
        rectl2.height = height;
        GetComponent<UnityEngine.GUITexture>().pixelInset = rectl2;
        width = UnityEngine.Screen.width / 2 / posx;
        UnityEngine.Rect rectl3 = GetComponent<UnityEngine.GUITexture>().pixelInset;
        rectl3.x = width;
        GetComponent<UnityEngine.GUITexture>().pixelInset = rectl3;
        height = UnityEngine.Screen.height / 2 / posy;
        UnityEngine.Rect rectl4 = GetComponent<UnityEngine.GUITexture>().pixelInset;
        rectl4.y = height;
        GetComponent<UnityEngine.GUITexture>().pixelInset = rectl4;
        // Each touch overwrites the texture, so the last touch in the list decides it. With no
        // touches the texture keeps its previous value.
        for (i = 0; i < UnityEngine.Input.touchCount; i++) {
            touch = UnityEngine.Input.GetTouch(i);
            if (touch.phase == UnityEngine.TouchPhase.Began && GetComponent<UnityEngine.GUITexture>().HitTest(touch.position)) {
                touchCount++;
                GetComponent<UnityEngine.GUITexture>().texture = AimTexture;
            } else GetComponent<UnityEngine.GUITexture>().texture = AimNot;
        }
    }
}
[System.Serializable]
public class GUItextreg : UnityEngine.MonoBehaviour {
    private float pos_X;
    private float pos_Y;
    private int textSize;
    private float scrinWidth;
    private float scrinHeight;
    private float BalansWidth;
    private float BalansHeight;
    /// <summary>
    /// This runs once, so later resolution changes are not applied. On a 1600 by 960 screen,
    /// BalansWidth is 0.5, an x offset of 100 becomes 200, and font size 20 becomes 40. The font
    /// follows the height ratio only, and the int cast truncates.
    /// </summary>
    public virtual void Start() {
        pos_X = GetComponent<UnityEngine.GUIText>().pixelOffset.x;
        pos_Y = GetComponent<UnityEngine.GUIText>().pixelOffset.y;
        textSize = GetComponent<UnityEngine.GUIText>().fontSize;
        scrinWidth = UnityEngine.Screen.width;
        scrinHeight = UnityEngine.Screen.height;
        BalansWidth = 800.0f / scrinWidth;
        BalansHeight = 480.0f / scrinHeight;
        UnityEngine.Vector2 offset2 = GetComponent<UnityEngine.GUIText>().pixelOffset;
        offset2.x = pos_X / BalansWidth;
        GetComponent<UnityEngine.GUIText>().pixelOffset = offset2;
        UnityEngine.Vector2 offset3 = GetComponent<UnityEngine.GUIText>().pixelOffset;
        offset3.y = pos_Y / BalansHeight;
        GetComponent<UnityEngine.GUIText>().pixelOffset = offset3;
        GetComponent<UnityEngine.GUIText>().fontSize = (int)(textSize / BalansHeight);
    }
}
[System.Serializable]
public class swipe : UnityEngine.MonoBehaviour {
    public float minSwipeDistY;
    public float minSwipeDistX;
    public UnityEngine.GUIText Swipe;
    public bool @bool;
    public UnityEngine.Vector2 startPos;
    /// <summary>
    /// While a touch is held, the object moves one unit every frame the distance stays past the
    /// threshold, not once per swipe. It moves opposite to the drag: an upward drag lowers y and a
    /// rightward drag lowers x.
    /// </summary>
    public virtual void Update() {
        if (UnityEngine.Input.touchCount > 0) {
            UnityEngine.Touch touch = UnityEngine.Input.touches[0];
            float signY;
            UnityEngine.Vector3 position;
            float signX;
            float distanceX;
            // The flag makes the start position the first touch seen after all fingers lifted. It
            // is not the touch's Began position.
            if (!@bool) {
                startPos = touch.position;
                @bool = true;
            }
            // Both vectors differ only in y, so this is the absolute vertical difference. The x
            // check below works the same way.
            float distanceY = (new UnityEngine.Vector3(0, touch.position.y, 0) - new UnityEngine.Vector3(0, startPos.y, 0)).magnitude;
            if (distanceY > minSwipeDistY) {
                signY = UnityEngine.Mathf.Sign(touch.position.y - startPos.y);
                if (signY > 0) {
                    position = gameObject.transform.position;
                    position.y = gameObject.transform.position.y - 1;
                    gameObject.transform.position = position;
                } else if (signY < 0) {
                    position = gameObject.transform.position;
                    position.y = gameObject.transform.position.y + 1;
                    gameObject.transform.position = position;
                }
            }
            distanceX = (new UnityEngine.Vector3(touch.position.x, 0, 0) - new UnityEngine.Vector3(startPos.x, 0, 0)).magnitude;
            if (distanceX > minSwipeDistX) {
                signX = UnityEngine.Mathf.Sign(touch.position.x - startPos.x);
                if (signX > 0) {
                    position = gameObject.transform.position;
                    position.x = gameObject.transform.position.x - 1;
                    gameObject.transform.position = position;
                } else if (signX < 0) {
                    position = gameObject.transform.position;
                    position.x = gameObject.transform.position.x + 1;
                    gameObject.transform.position = position;
                }
            }
        }
        // The flag clears only once no touches remain, so the next touch records a fresh start.
        if (UnityEngine.Input.touchCount > 0) return;
        @bool = false;
    }
}
[System.Serializable]
public class swipe1 : UnityEngine.MonoBehaviour {
    public float minSwipeDistY;
    public float minSwipeDistX;
    public UnityEngine.GUIText Swipe;
    private UnityEngine.Vector2 startPos;
    /// <summary>
    /// startPos changes only on a Began phase of the first touch and keeps that value across later
    /// frames.
    /// </summary>
    public virtual void Update() {
        UnityEngine.TouchPhase phase;
        if (UnityEngine.Input.touchCount > 0) {
            UnityEngine.Touch touch = UnityEngine.Input.touches[0];
            phase = touch.phase;
            if (phase == UnityEngine.TouchPhase.Began) {
                startPos = touch.position;
            }
        }
    }
}
