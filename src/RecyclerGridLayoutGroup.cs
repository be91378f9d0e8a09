using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace PELNEZA
{
    /// <summary>
    /// A grid that shows a long list with few objects. Its cells stand in columns of _rows cells
    /// and scroll sideways with the ScrollRect; it holds instances of its item prefab only for the
    /// columns in view and hands them to other cells as the list scrolls. Each instance learns its
    /// cell through the init callback, which returns false for an index it has nothing for (the
    /// instance then goes back unused).
    /// </summary>
    public class RecyclerGridLayoutGroup : MonoBehaviour
    {
        [SerializeField] private GameObject _itemPrefab;
        [SerializeField] private ScrollRect _scrollRect;
        [SerializeField] private int _rows = 2;
        [SerializeField] private int _visibleColumns = 3;
        [SerializeField] private Vector2 _cellSize = new Vector2(220f, 260f);

        private int _itemCount;
        private Func<GameObject, int, bool> _initItem;
        private int _firstColumn;
        private Dictionary<int, GameObject> _instances = new Dictionary<int, GameObject>();
        private Stack<GameObject> _pool = new Stack<GameObject>();

        /// <summary>
        /// The prefab that the instances are made from.
        /// </summary>
        public GameObject ItemPrefab
        {
            get { return _itemPrefab; }
            set { _itemPrefab = value; }
        }

        /// <summary>
        /// Shows itemCount cells from the current scroll position; initItem is called for each
        /// instance with the index of the cell it shows, now and whenever scrolling moves it.
        /// </summary>
        public void Init(int itemCount, Func<GameObject, int, bool> initItem)
        {
            PushInstances();

            _itemCount = itemCount;
            _initItem = initItem;
            _firstColumn = FirstVisibleColumn();
            FillVisibleCells();
        }

        /// <summary>
        /// Takes every instance back, hidden, for later use; the grid shows nothing until the next
        /// Init.
        /// </summary>
        public void PushInstances()
        {
            foreach (GameObject instance in _instances.Values)
            {
                Push(instance);
            }
            _instances.Clear();
            _initItem = null;
            _itemCount = 0;
        }

        private void Awake()
        {
            _scrollRect.onValueChanged.AddListener(OnScrolled);
        }

        private void OnDestroy()
        {
            _scrollRect.onValueChanged.RemoveListener(OnScrolled);
        }

        private void OnScrolled(Vector2 position)
        {
            if (_initItem == null)
            {
                return;
            }

            int firstColumn = FirstVisibleColumn();
            if (firstColumn != _firstColumn)
            {
                _firstColumn = firstColumn;
                FillVisibleCells();
            }
        }

        private int ColumnCount
        {
            get { return (_itemCount + _rows - 1) / _rows; }
        }

        /// <summary>
        /// The leftmost column in view: 0 at the scroll's start, the last full view at its end.
        /// </summary>
        private int FirstVisibleColumn()
        {
            int scrollableColumns = Mathf.Max(0, ColumnCount - _visibleColumns);
            float position = Mathf.Clamp01(_scrollRect.horizontalNormalizedPosition);
            return Mathf.Clamp(Mathf.FloorToInt(position * scrollableColumns), 0, scrollableColumns);
        }

        /// <summary>
        /// Cells that left the view give their instance back; cells that came into view (a column
        /// partly in view included) get one.
        /// </summary>
        private void FillVisibleCells()
        {
            int first = _firstColumn * _rows;
            int end = Mathf.Min(_itemCount, (_firstColumn + _visibleColumns + 1) * _rows);

            List<int> leaving = new List<int>();
            foreach (int index in _instances.Keys)
            {
                if (index < first || index >= end)
                {
                    leaving.Add(index);
                }
            }
            foreach (int index in leaving)
            {
                Push(_instances[index]);
                _instances.Remove(index);
            }

            for (int index = first; index < end; index++)
            {
                if (_instances.ContainsKey(index))
                {
                    continue;
                }

                GameObject instance = Pop();
                instance.transform.localPosition = new Vector3((index / _rows) * _cellSize.x, -(index % _rows) * _cellSize.y, 0f);
                if (_initItem(instance, index))
                {
                    _instances.Add(index, instance);
                }
                else
                {
                    Push(instance);
                }
            }
        }

        private GameObject Pop()
        {
            GameObject instance = _pool.Count > 0 ? _pool.Pop() : Instantiate(_itemPrefab, transform);
            instance.SetActive(true);
            return instance;
        }

        private void Push(GameObject instance)
        {
            instance.SetActive(false);
            _pool.Push(instance);
        }
    }
}
