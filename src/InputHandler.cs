/*
 * Turns mouse clicks and touches into piece selection and piece extension while a level is shown.
 * ProcessInput gates everything on inputEnabled and the current screen. A touch that begins on a
 * new piece selects it; when a touch ends it is either a tap, handled like a click, or a swipe
 * whose dominant axis sets the direction in which the selected piece extends. A click or tap first
 * targets the nearest touchable piece within 0.7 world units; failing that, a tap on the board far
 * enough from the selected piece extends it toward the tap. Selection state is kept on
 * GameManager, not here.
 */
using UnityEngine;
using Debug = UnityEngine.Debug;

public class InputHandler : MonoBehaviour
{
    public enum Direction
    {
        NONE,
        LEFT,
        RIGHT,
        UP,
        DOWN
    }
    
    private GameManager _gameManager;
    /// <summary>
    /// ProcessInput reads this through GameManager's inputHandler reference.
    /// </summary>
    [HideInInspector]public bool inputEnabled = true;
    /// <summary>
    /// Screen position of the latest touch that began. One field serves every touch, and a touch
    /// that ends measures its swipe length from it.
    /// </summary>
    private Vector2 _lastTouchBeganPosition;
    /// <summary>
    /// True when the current touch already selected a piece as it began. Its end must then not
    /// click again, because clicking the same piece deselects it.
    /// </summary>
    private bool _touchStartCausedClick;

    private void Start()
    {
        _gameManager = GameManager.GetInstance();
    }

    private void HandleLevelInput()
    {
        // With no touches, only mouse presses count and they act as taps. Mouse drags never become
        // swipes.
        if (Input.touchCount < 1)
        {
            if (Input.GetMouseButtonDown(0))
            {
                OnClick(Input.mousePosition);
            }
        }
        else
        {
            for (int i = 0; i < Input.touchCount; i++)
            {
                Touch touch = Input.GetTouch(i);
                Vector3 position = new Vector3(touch.position.x, touch.position.y, 0);
                
                if (touch.phase == TouchPhase.Began)
                {
                    _lastTouchBeganPosition = touch.position;
                    OnTouchStarted(position);
                }
                else if (touch.phase == TouchPhase.Ended)
                {
                    // A tap moves at most 10% of the smaller screen side. Anything longer counts
                    // as a swipe.
                    bool isSwipe = (touch.position - _lastTouchBeganPosition).magnitude > GetMinimumSwipeScreenDistance();
        
                    if (!isSwipe)
                    {
                        if (!_touchStartCausedClick)
                        {
                            OnClick(position);
                        }
                        
                        continue;
                    }

                    Direction touchDirection = CalculateDirection(touch.position, _lastTouchBeganPosition);
                    OnSwipe(touchDirection, position);
                    continue;
                }
            }
        }
    }
    
    private void OnClick(Vector3 position)
    {
        Transform touchedTransform = GetTransformClosestToScreenPosition(position);
        if (touchedTransform != null)
        {
            OnElementClick(touchedTransform);
            return;
        }
        
        if (IsScreenPositionInsideBoard(position))
        {
            OnBoardTouched(position);
        }
    }
    
    
    private void OnTouchStarted(Vector3 position)
    {
        Transform touchedTransform = GetTransformClosestToScreenPosition(position);
        Transform selectedTransform = _gameManager.GetSelectedTransform();

        // Touching the piece that is already selected does nothing here, so the end of that tap
        // can reach OnElementClick and deselect it.
        if (touchedTransform != null && touchedTransform != selectedTransform)
        {
            OnElementClick(touchedTransform);
            _touchStartCausedClick = true;
            return;
        }

        _touchStartCausedClick = false;
    }

    private void OnSwipe(Direction direction, Vector3 position)
    {
        Transform selectedTransform = _gameManager.GetSelectedTransform();
        bool isSelectingDirection = _gameManager.IsSelectingDirection();
        
        // Each piece extends once, since DidExtension blocks a second extension. The end of the
        // swipe, not its start, must lie on the board.
        if (selectedTransform != null 
            && isSelectingDirection 
            && IsScreenPositionInsideBoard(position) 
            && !selectedTransform.GetComponent<Box>().DidExtension)
        {
            Vector3 directionVector = GetDirectionVector(direction);
            selectedTransform.GetComponent<Box>().Extend(directionVector);
            
            // The piece stays selected, but with direction mode off, later swipes no longer extend
            // it.
            _gameManager.SetSelectingDirection(false);
            _gameManager.PlayerPlayedAPiece = true;
            _gameManager.soundManager.PlayExtendedBoxSound();
        }
    }
    
    private void OnElementClick(Transform touchedTransform)
    {
        // Previews from the earlier selection are removed before either branch runs.
        _gameManager.RemovePreviews();
        Transform selectedTransform = _gameManager.GetSelectedTransform();

        //deselect
        if (selectedTransform == touchedTransform)
        {
            _gameManager.SetSelected(null);
            _gameManager.SetSelectingDirection(false);
            _gameManager.CancelFinishBlockAnimation();
        }
        //select
        else
        {
            _gameManager.SetSelected(touchedTransform);
            _gameManager.SetSelectingDirection(true);
            touchedTransform.GetComponent<Box>().Preview();
        }

        // The tap tutorial runs only while fewer than 2 levels are unlocked and the tutorial still
        // requires playing from the beginning.
        if (_gameManager.playerData.UnlockedLevel < 2 &&_gameManager.tutorialManager.mustPlayFromBeginnig)
        {
            StartCoroutine(_gameManager.tutorialManager.pressPieceTutorial());
        }
    }

    private void OnBoardTouched(Vector3 position)
    {
        Transform selectedTransform = _gameManager.GetSelectedTransform();
        bool isSelectingDirection = _gameManager.IsSelectingDirection();
        if (selectedTransform != null 
            && isSelectingDirection 
            && IsScreenPositionInsideBoard(position)
            && !selectedTransform.GetComponent<Box>().DidExtension)
        {
            // Example: selected piece at (3, 3) and tap at (3, 5.2) give a distance of 2.2 > 0.5,
            // so the direction is UP. A tap at (3.2, 3.1) is about 0.22 away and does nothing.
            Vector3 touchDistance = ConvertScreenToWorldPosition(position) - selectedTransform.position;
            bool isSwipe = touchDistance.magnitude > GetMinimumSwipeWorldDistance();

            if (isSwipe)
            {
                Direction touchDirection = CalculateDirection(ConvertScreenToWorldPosition(position), selectedTransform.position);
                Vector3 directionVector = GetDirectionVector(touchDirection);
                selectedTransform.GetComponent<Box>().Extend(directionVector);
                
                _gameManager.SetSelectingDirection(false);
                _gameManager.PlayerPlayedAPiece = true;
                _gameManager.soundManager.PlayExtendedBoxSound();
            }
        }
        
        // isSelectingDirection holds the value read before any extension above, so an extension
        // made in this same call does not change this check.
        if (_gameManager.playerData.UnlockedLevel == 1 && IsScreenPositionInsideBoard(position) && !isSelectingDirection && _gameManager.tutorialManager.modes == TutorialManager.Modes.tap )
        {
            StartCoroutine(_gameManager.tutorialManager.secondLevelTutorial());
        }
    }

    public void ProcessInput()
    {
        if (_gameManager.inputHandler.inputEnabled)
        {
            if (_gameManager.screens == GameManager.Screens.level)
            {
                HandleLevelInput();
            }
            
            if (_gameManager.screens == GameManager.Screens.menu && Input.GetKeyDown(KeyCode.Escape))
            {
                Application.Quit();
            }
        }
    }

    public void SetInputEnabled(bool enabled)
    {
        inputEnabled = enabled;
    }

    private float GetMinimumSwipeScreenDistance()
    {
        // Example: a 1080 by 1920 screen needs a movement of more than 108 pixels.
        return Mathf.Min(Screen.width, Screen.height) * 0.1f;
    }
    
    private float GetMinimumSwipeWorldDistance()
    {
        return 0.5f;
    }
    
    private Direction CalculateDirection(Vector2 endPosition, Vector2 startPosition)
    {
        Vector2 distance = endPosition - startPosition;

        if (distance.magnitude == 0)
        {
            return Direction.NONE;
        }
        
        // When both axes are equal in size, the vertical direction wins.
        if (Mathf.Abs(distance.x) > Mathf.Abs(distance.y))
        {
            return distance.x > 0 ? Direction.RIGHT : Direction.LEFT;
        }

        return distance.y > 0 ? Direction.UP : Direction.DOWN;
    }

    private Vector3 GetDirectionVector(Direction touchDirection)
    {
        switch (touchDirection)
        {
            case Direction.LEFT:
                return Vector3.left;
            case Direction.RIGHT:
                return Vector3.right;
            case Direction.UP:
                return Vector3.up;
            case Direction.DOWN:
                return Vector3.down;
            default:
                // NONE maps to a zero vector.
                return Vector3.zero;
        }
    }

    public Vector3 ConvertScreenToWorldPosition(Vector3 touchPosition)
    {
        Vector3 worldPosition = Camera.main.ScreenToWorldPoint(touchPosition);
        return new Vector3(worldPosition.x, worldPosition.y, 0.0f);
    }

    public bool IsScreenPositionInsideBoard(Vector3 screenPosition)
    {
        Vector3 worldPosition = ConvertScreenToWorldPosition(screenPosition);
        // Fixed world-space window with open bounds: x and y must lie strictly between -1 and 14,
        // whatever widthBoard and heightBoard are.
        var boardUpperRightLimit = 14f;
        var boardLowerLeftLimit = -1f;
        return worldPosition.x < boardUpperRightLimit && worldPosition.x > boardLowerLeftLimit
               && worldPosition.y < boardUpperRightLimit && worldPosition.y > boardLowerLeftLimit;
    }

    public Transform GetTransformClosestToScreenPosition(Vector3 touchPosition)
    {
        Vector3 worldPosition = ConvertScreenToWorldPosition(touchPosition);
        Transform closestTransform = null;
        float closestDistance = float.MaxValue;
        // Only direct children of LevelGameObjectsHolder tagged touchable are candidates.
        GameObject levelGameObjectsHolder = GameObject.Find("LevelGameObjectsHolder");
        for (int index = 0; index < levelGameObjectsHolder.transform.childCount; index++)
        {
            Transform levelGameObject = levelGameObjectsHolder.transform.GetChild(index);
            if (!levelGameObject.tag.Equals("touchable")) continue;
            // Copying the child's z makes the distance depend on x and y only.
            worldPosition.z = levelGameObject.position.z;

            float curDistance = (worldPosition - levelGameObject.position).magnitude;
            if (curDistance < closestDistance)
            {
                closestTransform = levelGameObject;
                closestDistance = curDistance;
            }
        }
        // The nearest candidate is returned only when it is within 0.7 world units. Farther taps
        // return null.
        return closestDistance < 0.7f ? closestTransform : null;
    }
}
