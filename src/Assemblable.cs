/*
 * Watches touches on a dessert part and reports when the player swipes it in its configured
 * direction. A touch start records the position. A touch end checks the swipe length against the
 * part's smallest collider half-extent plus a threshold, then checks that the swipe is mostly
 * vertical and points the right way. One valid swipe sets m_IsAssembling and notifies observers
 * with null; later touches are ignored until Reset.
 */
using UnityEngine;

public class Assemblable : SubjectObserver 
{
    public enum eMoveDirection
    {
        UP,
        DOWN,
    }

    protected const float MOVE_DISTANCE_THRESHOLD = 10f; // How many pixels should a finger move in order to move the axis

    public TouchableObject m_touchableObject;
    public eMoveDirection m_MoveDirection = eMoveDirection.DOWN;

    protected Vector3 m_LastTouchedPosition;
    protected bool m_IsAssembling;
    private float m_MinDessertPartExtents;
    private Vector3 m_DessertPartExtents;

    protected override void Start()
    {
        base.Start();
        // Half of the collider's world bounds size gives the extents; only the smallest of the
        // three is kept for the swipe check.
        m_DessertPartExtents = transform.collider.bounds.size / 2f;
        m_MinDessertPartExtents = Mathf.Min(Mathf.Min(m_DessertPartExtents.x, m_DessertPartExtents.y), m_DessertPartExtents.z);
        if (m_touchableObject != null)
        {
            m_touchableObject.RegisterObserver(this);
        }
    }

    public override void OnNotify(ISubject subject, object args)
    {
        // A disabled component ignores touches but still forwards the notification to the base.
        if (this.enabled)
        {
            if (subject is TouchableObject && args is TouchableComponent.TouchableComponentState)
            {
                switch ((TouchableComponent.TouchableComponentState)args)
                {
                    case TouchableComponent.TouchableComponentState.TouchBegan:
                        OnTouchBegan(((TouchableObject)subject).LastTouchWorldPosition);
                        break;
                    case TouchableComponent.TouchableComponentState.TouchEnded:
                        OnTouchEnded(((TouchableObject)subject).LastTouchWorldPosition);
                        break;
                    default:
                        break;
                }
            }
        }
        base.OnNotify(subject, args);
    }

    public virtual void Reset()
    {
        m_IsAssembling = false;
    }

    protected virtual void OnTouchBegan(Vector3 position)
    {
        if (!m_IsAssembling)
        {
            m_LastTouchedPosition = position;
        }
    }

    protected virtual void OnTouchEnded(Vector3 position)
    {
        if (!m_IsAssembling)
        {
            // The Vector3 positions become Vector2 here, so depth is ignored.
            float dist = Vector2.Distance(m_LastTouchedPosition, position);
            // The swipe must be longer than the smallest half-extent plus the threshold. With a
            // collider size of (4, 2, 6), the half-extents are (2, 1, 3) and the minimum is 1, so
            // the swipe must exceed 11.
            if (dist > m_MinDessertPartExtents + MOVE_DISTANCE_THRESHOLD)
            {
                // Detect if the desert part moved towards the correct direction
                Vector2 direction = (position - m_LastTouchedPosition).normalized;
                if (direction.y > 0 && m_MoveDirection == eMoveDirection.UP ||
                    direction.y < 0 && m_MoveDirection == eMoveDirection.DOWN)
                {
                    // In this case a touch/e is valid so start the movement
                    if (Mathf.Abs(direction.y) > Mathf.Abs(direction.x))
                    {
                        m_IsAssembling = true;
                        NotifyObservers(null);
                    }
                }
            }
        }
    }
}
