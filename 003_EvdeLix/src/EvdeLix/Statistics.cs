using System;
using System.Collections.Generic;

namespace EvdeLix
{
    public class Statistics
    {
        public class ListElement
        {
            public List<double> List { get; private set; }
            public DateTime Timestamp { get; private set; }
            public int Xres { get; private set; }
            public int Yres { get; private set; }
            public ListElement(List<double> list, int xres, int yres)
            {
                // The caller's list is stored by reference. Later changes by the caller show up in
                // the statistics.
                List = list;
                Timestamp = DateTime.Now;
                Xres = xres;
                Yres = yres;
            }
            public ListElement(List<double> list, int xres, int yres, DateTime date)
            {
                List = list;
                Timestamp = date;
                Xres = xres;
                Yres = yres;
            }
        }

        private List<ListElement> _list;
        private int _size;

        public int MaxSize
        {
            get { return _size; }
            set
            {
                // Sizes of zero or below are clamped to 1, so the buffer can always hold one
                // element.
                if (value <= 0)
                {
                    value = 1;
                }
                lock (_list)
                {
                    _size = value;
                    // When the size shrinks, the oldest elements are removed first.
                    while (_list.Count > _size)
                    {
                        _list.RemoveAt(0);
                    }
                }
            }
        }

        /// <summary>
        /// Read without the lock, so the value may be stale while other threads add elements.
        /// </summary>
        public int FillSize => _list.Count;

        /// <summary>
        /// -1 means no ROI. Both ROI sizes must be set before the ROI is used.
        /// </summary>
        private int _xResRoi = -1;
        public int XresRoi
        {
            get { return _xResRoi; }
            set { _xResRoi = value;}
        }

        private int _yResRoi = -1;
        public int YresRoi
        {
            get { return _yResRoi; }
            set { _yResRoi = value; }
        }

        /// <summary>
        /// Constructor.
        /// </summary>
        public Statistics()
        {
            // _list must exist before MaxSize is set, because the setter locks on it.
            _list = new List<ListElement>();
            MaxSize = 1;
        }

        /// <summary>
        /// Constructor with specified size.
        /// </summary>
        /// <param name="max_size"></param>
        public Statistics(int max_size)
        {
            _list = new List<ListElement>();
            MaxSize = max_size;
        }

        /// <summary>
        /// Reset all statistics data.
        /// </summary>
        public void Reset()
        {
            lock(_list)
            {
                _list.Clear();
            }
        }

        /// <summary>
        /// Add element to list. If the list is full, then it will be considered, the new element
        /// overwrites the oldest one.
        /// </summary>
        /// <param name="data">data list</param>
        /// <param name="xres">xres</param>
        /// <param name="yres">yres</param>
        public void AddElementRingBuffering(List<double> data, int xres, int yres)
        {
            AddElementRingBuffering(data, xres, yres, DateTime.Now);
        }

        /// <summary>
        /// Add element to list. If the list is full, then it will be considered, the new element
        /// overwrites the oldest one.
        /// </summary>
        /// <param name="data">data list</param>
        /// <param name="xres">xres</param>
        /// <param name="yres">yres</param>
        /// <param name="timestamp">time stamp</param>
        public void AddElementRingBuffering(List<double> data, int xres, int yres, DateTime timestamp)
        {
            lock (_list)
            {
                // Evicting down to _size - 1 before adding keeps Count at or below MaxSize after
                // the add.
                while (_list.Count >= _size)
                {
                    _list.RemoveAt(0);
                }
                // A rejected element is dropped silently, but the loop above has already evicted
                // the oldest entry.
                if (xres * yres >= data.Count)
                {
                    _list.Add(new ListElement(data, xres, yres, timestamp));
                }
            }
        }

        /// <summary>
        /// Each value is copied into a new double list, so the stored element does not share the
        /// caller's list.
        /// </summary>
        public void AddElementRingBuffering(List<uint> data, int xres, int yres)
        {
            var adding = new List<double>(data.Count);
            foreach (var val in data)
            {
                adding.Add(val);
            }
            AddElementRingBuffering(adding, xres, yres, DateTime.Now);
        }

        /// <summary>
        /// Add element to list. If the list is full, no element will be added.
        /// </summary>
        /// <param name="data">data list</param>
        /// <param name="xres">xres</param>
        /// <param name="yres">yres</param>
        public void AddElement(List<uint> data, int xres, int yres)
        {
            var adding = new List<double>(data.Count);
            foreach (var val in data)
            {
                adding.Add(val);
            }
            AddElement(adding, xres, yres, DateTime.Now);
        }

        /// <summary>
        /// Add element to list. If the list is full, no element will be added.
        /// </summary>
        /// <param name="data">data list</param>
        /// <param name="xres">xres</param>
        /// <param name="yres">yres</param>
        public void AddElement(List<int> data, int xres, int yres)
        {
            var adding = new List<double>(data.Count);
            foreach (var val in data)
            {
                adding.Add(val);
            }
            AddElement(adding, xres, yres, DateTime.Now);
        }

        /// <summary>
        /// Add element to list. If the list is full, no element will be added.
        /// </summary>
        /// <param name="data">data list</param>
        /// <param name="xres">xres</param>
        /// <param name="yres">yres</param>
        public void AddElement(List<ushort> data, int xres, int yres)
        {
            var adding = new List<double>(data.Count);
            foreach (var val in data)
            {
                adding.Add(val);
            }
            AddElement(adding, xres, yres, DateTime.Now);
        }

        /// <summary>
        /// Add element to list. If the list is full, no element will be added.
        /// </summary>
        /// <param name="data">data list</param>
        /// <param name="xres">xres</param>
        /// <param name="yres">yres</param>
        public void AddElement(List<double> data, int xres, int yres)
        {
            AddElement(data, xres, yres, DateTime.Now);
        }

        /// <summary>
        /// Add element to list. If the list is full, no element will be added.
        /// </summary>
        /// <param name="data">data list</param>
        /// <param name="xres">xres</param>
        /// <param name="yres">yres</param>
        /// <param name="timestamp">time stamp</param>
        public void AddElement(List<double> data, int xres, int yres, DateTime timestamp)
        {
            lock (_list)
            {
                // Data longer than xres * yres is never stored. A full list refuses new elements
                // instead of replacing old ones.
                if (_list.Count < _size && xres * yres >= data.Count)
                {
                    _list.Add(new ListElement(data, xres, yres, timestamp));
                }
            }
        }

        /// <summary>
        /// Return statistics data average.
        /// </summary>
        /// <returns>List with average data.</returns>
        public List<double> GetAverage()
        {
            var retVal = new List<double>();

            lock (_list)
            {
                if (_list.Count > 0)
                {
                    var size = _list[0].List.Count;
                    // The ROI applies only when both sizes are set. If either is -1, all elements
                    // must have the same length and are averaged index by index.
                    if (_xResRoi == -1 || _yResRoi == -1)
                    {
                        foreach (var element in _list)
                        {
                            if (element.List.Count != size)
                            {
                                // A single element of a different length makes the whole result
                                // empty instead of partial.
                                return retVal;
                            }
                        }
                        for (var i = 0; i < size; i++)
                        {
                            double val = 0;
                            for (int j = 0; j < _list.Count; j++)
                            {
                                val += _list[j].List[i];
                            }
                            retVal.Add(val / _list.Count);
                        }
                    }
                    else
                    {
                        foreach (var element in _list)
                        {
                            // Every element must be at least as large as the ROI in both
                            // directions, otherwise the result is empty.
                            if (element.Xres < _xResRoi || element.Yres < _yResRoi)
                            {
                                return retVal;
                            }
                        }
                        // x is the outer loop and y the inner, so results come out column by
                        // column (index x * YresRoi + y), not in the row-major order of the source
                        // lists. GetStdDeviation walks the same order.
                        for (int x = 0; x < _xResRoi; x++)
                        {
                            for (int y = 0; y < _yResRoi; y++)
                            {
                                double val = 0;
                                foreach (var element in _list)
                                {
                                    // Both ROI paths cut a centred window. The shift is half the
                                    // spare width, rounded down. Example: Xres 640 with XresRoi
                                    // 100 gives x_off 270, so columns 270..369 are used.
                                    var x_off = (element.Xres - _xResRoi) >> 1;
                                    var y_off = (element.Yres - _yResRoi) >> 1;
                                    // Source data is read as row-major with row length Xres. An
                                    // element whose list is shorter than Xres * Yres can still
                                    // pass the add check and would throw here.
                                    val += element.List[x + x_off + (y + y_off) * element.Xres];
                                }
                                retVal.Add(val / _list.Count);
                            }
                        }
                    }
                }
            }

            return retVal;
        }

        /// <summary>
        /// Returns statistics data standard deviation.
        /// </summary>
        /// <param name="avg">average vector how is generated by method GetAverage().</param>
        /// <returns>standard deviation</returns>
        public List<double> GetStdDeviation(List<double> avg)
        {
            var retVal = new List<double>();

            lock (_list)
            {
                if (_list.Count > 0)
                {
                    var size = _list[0].List.Count;
                    if (_xResRoi == -1 || _yResRoi == -1)
                    {
                        foreach (var element in _list)
                        {
                            if (element.List.Count != size)
                            {
                                return retVal;
                            }
                        }
                        for (int i = 0; i < size; i++)
                        {
                            double val = 0;
                            for (int j = 0; j < _list.Count; j++)
                            {
                                // This is the population deviation: the sum is divided by the
                                // element count, not count minus one.
                                val += (_list[j].List[i] - avg[i]) * (_list[j].List[i] - avg[i]);
                            }
                            val /= _list.Count;
                            val = Math.Sqrt(val);
                            retVal.Add(val);
                        }
                    }
                    else
                    {
                        foreach (var element in _list)
                        {
                            if (element.Xres < _xResRoi || element.Yres < _yResRoi)
                            {
                                return retVal;
                            }
                        }
                        // cnt follows the x-outer, y-inner output order of GetAverage, so avg[cnt]
                        // is the mean of the same pixel.
                        int cnt = 0;
                        for (int x = 0; x < _xResRoi; x++)
                        {
                            for (int y = 0; y < _yResRoi; y++)
                            {
                                double val = 0;
                                foreach (var element in _list)
                                {
                                    var x_off = (element.Xres - _xResRoi) >> 1;
                                    var y_off = (element.Yres - _yResRoi) >> 1;
                                    val += (element.List[x + x_off + (y + y_off) * element.Xres] - avg[cnt]) * (element.List[x + x_off + (y + y_off) * element.Xres] - avg[cnt]);
                                }
                                val /= _list.Count;
                                val = Math.Sqrt(val);
                                retVal.Add(val);
                                cnt++;
                            }
                        }
                    }
                }
            }

            return retVal;
        }
    }
}
