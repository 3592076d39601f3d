[System.Serializable]
public class _GUIClasses : UnityEngine.MonoBehaviour {
    public _GUIClasses() {
    }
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
    public AimingButton() {
    }
    public virtual void Update() {
        int i;
        UnityEngine.Touch touch;
        float NorBuzeInset = UnityEngine.Screen.width / wid;
        UnityEngine.Rect rectl = ((UnityEngine.Component)this).GetComponent<UnityEngine.GUITexture>().pixelInset;
        float height;
        rectl.width = NorBuzeInset;
        ((UnityEngine.Component)this).GetComponent<UnityEngine.GUITexture>().pixelInset = rectl;
        height = UnityEngine.Screen.height / heig;
        UnityEngine.Rect rectl2 = ((UnityEngine.Component)this).GetComponent<UnityEngine.GUITexture>().pixelInset;
        rectl2.height = height;
        ((UnityEngine.Component)this).GetComponent<UnityEngine.GUITexture>().pixelInset = rectl2;
        NorBuzeInset = UnityEngine.Screen.width / 2 / posx;
        UnityEngine.Rect rectl3 = ((UnityEngine.Component)this).GetComponent<UnityEngine.GUITexture>().pixelInset;
        rectl3.x = NorBuzeInset;
        ((UnityEngine.Component)this).GetComponent<UnityEngine.GUITexture>().pixelInset = rectl3;
        height = UnityEngine.Screen.height / 2 / posy;
        UnityEngine.Rect rectl4 = ((UnityEngine.Component)this).GetComponent<UnityEngine.GUITexture>().pixelInset;
        rectl4.y = height;
        ((UnityEngine.Component)this).GetComponent<UnityEngine.GUITexture>().pixelInset = rectl4;
        for (i = 0; i < UnityEngine.Input.touchCount; i++) {
            touch = UnityEngine.Input.GetTouch(i);
            if (touch.phase == UnityEngine.TouchPhase.Began && ((UnityEngine.GUIElement)((UnityEngine.Component)this).GetComponent<UnityEngine.GUITexture>()).HitTest(touch.position)) {
                touchCount++;
                ((UnityEngine.Component)this).GetComponent<UnityEngine.GUITexture>().texture = AimTexture;
            } else ((UnityEngine.Component)this).GetComponent<UnityEngine.GUITexture>().texture = AimNot;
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
    public GUItextreg() {
    }
    public virtual void Start() {
        pos_X = ((UnityEngine.Component)this).GetComponent<UnityEngine.GUIText>().pixelOffset.x;
        pos_Y = ((UnityEngine.Component)this).GetComponent<UnityEngine.GUIText>().pixelOffset.y;
        textSize = ((UnityEngine.Component)this).GetComponent<UnityEngine.GUIText>().fontSize;
        scrinWidth = (float)UnityEngine.Screen.width;
        scrinHeight = (float)UnityEngine.Screen.height;
        BalansWidth = 800.0f / scrinWidth;
        BalansHeight = 480.0f / scrinHeight;
        float post;
        UnityEngine.Vector2 offset2;
        post = pos_X / BalansWidth;
        offset2 = ((UnityEngine.Component)this).GetComponent<UnityEngine.GUIText>().pixelOffset;
        offset2.x = post;
        ((UnityEngine.Component)this).GetComponent<UnityEngine.GUIText>().pixelOffset = offset2;
        post = pos_Y / BalansHeight;
        UnityEngine.Vector2 offset3 = ((UnityEngine.Component)this).GetComponent<UnityEngine.GUIText>().pixelOffset;
        offset3.y = post;
        ((UnityEngine.Component)this).GetComponent<UnityEngine.GUIText>().pixelOffset = offset3;
        ((UnityEngine.Component)this).GetComponent<UnityEngine.GUIText>().fontSize = (int)(textSize / BalansHeight);
    }
}
[System.Serializable]
public class swipe : UnityEngine.MonoBehaviour {
    public float minSwipeDistY;
    public float minSwipeDistX;
    public UnityEngine.GUIText Swipe;
    public bool @bool;
    public UnityEngine.Vector2 startPos;
    public swipe() {
    }
    public virtual void Update() {
        if (UnityEngine.Input.touchCount > 0) {
            UnityEngine.Touch touch = UnityEngine.Input.touches[0];
            float signY;
            UnityEngine.Vector3 position2;
            UnityEngine.Vector3 position3;
            float signX;
            UnityEngine.Vector3 position4;
            UnityEngine.Vector3 position5;
            float distanceX;
            UnityEngine.Vector3 position6;
            UnityEngine.Vector3 position7;
            if (!(@bool)) {
                startPos = touch.position;
                @bool = true;
            }
            float distanceY;
            distanceY = (new UnityEngine.Vector3(0, touch.position.y, 0) - new UnityEngine.Vector3(0, startPos.y, 0)).magnitude;
            if (!(distanceY <= minSwipeDistY)) {
                signY = UnityEngine.Mathf.Sign(touch.position.y - startPos.y);
                if (!(signY <= 0)) {
                    position3 = ((UnityEngine.Component)this).gameObject.transform.position;
                    position2 = position3;
                    position2.y = ((UnityEngine.Component)this).gameObject.transform.position.y - 1;
                    ((UnityEngine.Component)this).gameObject.transform.position = position2;
                } else if (!(signY >= 0)) {
                    position5 = ((UnityEngine.Component)this).gameObject.transform.position;
                    position4 = position5;
                    position4.y = ((UnityEngine.Component)this).gameObject.transform.position.y + 1;
                    ((UnityEngine.Component)this).gameObject.transform.position = position4;
                }
            }
            distanceX = (new UnityEngine.Vector3(touch.position.x, 0, 0) - new UnityEngine.Vector3(startPos.x, 0, 0)).magnitude;
            if (!(distanceX <= minSwipeDistX)) {
                signX = UnityEngine.Mathf.Sign(touch.position.x - startPos.x);
                if (!(signX <= 0)) {
                    position7 = ((UnityEngine.Component)this).gameObject.transform.position;
                    position6 = position7;
                    position6.x = ((UnityEngine.Component)this).gameObject.transform.position.x - 1;
                    ((UnityEngine.Component)this).gameObject.transform.position = position6;
                } else if (!(signX >= 0)) {
                    position5 = ((UnityEngine.Component)this).gameObject.transform.position;
                    position4 = position5;
                    position4.x = ((UnityEngine.Component)this).gameObject.transform.position.x + 1;
                    ((UnityEngine.Component)this).gameObject.transform.position = position4;
                }
            }
        }
        if (!(UnityEngine.Input.touchCount <= 0)) return;
        @bool = false;
    }
}
[System.Serializable]
public class swipe1 : UnityEngine.MonoBehaviour {
    public float minSwipeDistY;
    public float minSwipeDistX;
    public UnityEngine.GUIText Swipe;
    private UnityEngine.Vector2 startPos;
    public swipe1() {
    }
    public virtual void Update() {
        UnityEngine.TouchPhase phase;
        if (!(UnityEngine.Input.touchCount <= 0)) {
            UnityEngine.Touch touch = UnityEngine.Input.touches[0];
            phase = touch.phase;
            if (phase == UnityEngine.TouchPhase.Began) {
                startPos = touch.position;
            }
        }
    }
}
