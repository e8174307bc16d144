/*
 * Tracks paging geometry and drag state along one axis, chosen by a UIGrid arrangement.
 * ResetPageSize takes the page step from a panel's size plus padding and sets the previous, center
 * and next page positions. The scalar MoveTotal and MoveOffset properties and the MoveOffsetVec
 * setter clear the component off the active axis. DragDelta_Dir and GetPageDir turn the sign of a
 * drag delta or of an accumulated movement into a UIPageFrame page direction.
 */
using UnityEngine;

namespace Pal
{
    public class PageUtility
    {
        /// <summary>
        /// The scalar properties treat any arrangement other than Horizontal as vertical.
        /// ResetPageSize and the direction getters act only on Horizontal and Vertical.
        /// </summary>
        UIGrid.Arrangement arrangment;
        Vector2 _pageSize;
        Vector2 _centerPos;
        Vector2 _previousPos;
        Vector2 _nextPos;
        Vector2 _moveTotal;
        Vector2 _moveOffset;
        Vector2 _dragDelta;
        public PageUtility(UIGrid.Arrangement arr)
        {
            arrangment = arr;
        }
        public void ResetPageSize(UIPanel uipanel,float padding)
        {
            // Example: a 400x300 panel with padding 10 gives a page size of (410, 310).
            // Horizontally, previous is (-410, 0) and next is (410, 0). Vertically, previous is
            // (0, 310) and next is (0, -310).
            _pageSize.x = uipanel.width + padding;
            _pageSize.y = uipanel.height + padding;

            _centerPos = Vector2.zero;

            switch (arrangment)
            {
                case UIGrid.Arrangement.Horizontal:
                    _previousPos = -_pageSize;
                    _nextPos = _pageSize;

                    _centerPos.y = 0f;
                    _previousPos.y = 0f;
                    _nextPos.y = 0f;

                    break;
                // Vertical order is reversed: the previous page sits at positive y, above the
                // center.
                case UIGrid.Arrangement.Vertical:
                    _previousPos = _pageSize;
                    _nextPos = -_pageSize;

                    _centerPos.x = 0f;
                    _previousPos.x = 0f;
                    _nextPos.x = 0f;

                    break;
            }
        }
        public float PageSize
        {
            get { return arrangment == UIGrid.Arrangement.Horizontal ? _pageSize.x : _pageSize.y; }
        }
        /// <summary>
        /// Reading returns the active-axis component. Writing stores the value there and zeroes the
        /// other axis, so MoveTotalVec holds movement on one axis only.
        /// </summary>
        public float MoveTotal
        {
            get
            {
                return arrangment == UIGrid.Arrangement.Horizontal ? _moveTotal.x : _moveTotal.y;
            }
            set
            {
                if (arrangment == UIGrid.Arrangement.Horizontal)
                {
                    _moveTotal.x = value;
                    _moveTotal.y = 0f;
                }
                else
                {
                    _moveTotal.y = value;
                    _moveTotal.x = 0f;
                }
            }
        }
        public float MoveOffset
        {
            get
            {
                return arrangment == UIGrid.Arrangement.Horizontal ? _moveOffset.x : _moveOffset.y;
            }
            set
            {
                if (arrangment == UIGrid.Arrangement.Horizontal)
                {
                    _moveOffset.x = value;
                    _moveOffset.y = 0f;
                }
                else
                {
                    _moveOffset.y = value;
                    _moveOffset.x = 0f;
                }
            }
        }

        public Vector2 CenterPos
        {
            get { return _centerPos; }
        }
        public Vector2 PreviousPos
        {
            get { return _previousPos; }
        }
        public Vector2 NextPos
        {
            get { return _nextPos; }
        }
        public Vector2 MoveTotalVec
        {
            get { return _moveTotal; }
        }
        public Vector2 MoveOffsetVec
        {
            get
            {
                return _moveOffset;
            }
            set
            {
                // The whole vector is stored first and the off-axis component is cleared
                // afterwards, so (5, 3) on a horizontal arrangement is stored as (5, 0).
                _moveOffset = value;
                if (arrangment == UIGrid.Arrangement.Horizontal)
                {
                    _moveOffset.y = 0f;
                }
                else
                {
                    _moveOffset.x = 0f;
                }
            }
        }
        public Vector2 DragDelta
        {
            set { _dragDelta = value; }
        }
        /// <summary>
        /// A positive horizontal drag maps to minus and a negative one to plus. Vertically the
        /// signs map the other way. A zero component, or an arrangement that is neither, returns
        /// current.
        /// </summary>
        public UIPageFrame.Page DragDelta_Dir
        {
            get
            {
                UIPageFrame.Page dir = UIPageFrame.Page.current;
                switch (arrangment)
                {
                    case UIGrid.Arrangement.Horizontal:
                        if (_dragDelta.x > 0f)
                        {
                            dir = UIPageFrame.Page.minus;
                        }
                        else if (_dragDelta.x < 0f)
                        {
                            dir = UIPageFrame.Page.plus;
                        }
                        break;
                    case UIGrid.Arrangement.Vertical:
                        if (_dragDelta.y > 0f)
                        {
                            dir = UIPageFrame.Page.plus;
                        }
                        else if (_dragDelta.y < 0f)
                        {
                            dir = UIPageFrame.Page.minus;
                        }
                        break;
                }
                return dir;
            }
        }

        /// <summary>
        /// Uses the same sign mapping as DragDelta_Dir, applied to a movement total passed in by
        /// the caller instead of the stored drag delta.
        /// </summary>
        public UIPageFrame.Page GetPageDir(float moveTotal)
        {
            UIPageFrame.Page dir = UIPageFrame.Page.current;
            switch (arrangment)
            {
                case UIGrid.Arrangement.Horizontal:
                    if (moveTotal > 0f)
                    {
                        dir = UIPageFrame.Page.minus;
                    }
                    else if (moveTotal < 0f)
                    {
                        dir = UIPageFrame.Page.plus;
                    }
                    break;
                case UIGrid.Arrangement.Vertical:
                    if (moveTotal > 0f)
                    {
                        dir = UIPageFrame.Page.plus;
                    }
                    else if (moveTotal < 0f)
                    {
                        dir = UIPageFrame.Page.minus;
                    }
                    break;
            }
            return dir;
        }

    }
}
