using System;
using System.Collections.Generic;
using System.Linq;


namespace JalveTia
{
    /// <summary>
    /// Class containing statistics data storage.
    /// </summary>
    public class Statistics
    {
        #region Properties

        /// <summary>
        /// Max size of ring buffer.
        /// </summary>
        public int MaxSize
        {
            get
            {
                return (this._size);
            }
            set
            {
                // Zero or negative sizes are raised to 1, so MaxSize is never below 1 and the
                // buffer can always hold at least one frame.
                if (value <= 0)
                {
                    value = 1;
                }
                // The setter locks on _list, so _list must exist before MaxSize is first set. Both
                // constructors create it before setting MaxSize, because locking on null throws.
                lock (this._list)
                {
                    // Shrinking drops the oldest entries first. For example, 5 stored frames with
                    // MaxSize set to 3 leaves the last 3 added.
                    this._size = value;
                    // resize list if it's too big
                    while (this._list.Count > this._size)
                    {
                        // remove first item
                        this._list.RemoveAt(0);
                    }
                }
            }
        }

        /// <summary>
        /// Number of stored elements.
        /// </summary>
        public int FillSize
        {
            get
            {
                // Read without taking the lock, so the count may already be out of date when used.
                return (this._list.Count);
            }
        }

        /// <summary>
        /// A value of -1 in either ROI property selects whole-frame statistics. Any other pair
        /// makes GetAverage and GetStdDeviation read a window of that size, centred in each frame.
        /// </summary>
        private Int32 _xResRoi = -1;
        /// <summary>
        /// If ROI should be used for Statistics this Property should be set to the ROI x resolution.
        /// Usefull in order to avoid Error if runModi is changed during measurement.
        /// (runModi affects only ROI = 0)
        /// </summary>
        public Int32 XresRoi
        {
            get
            {
                return (this._xResRoi);
            }
            set
            {
                this._xResRoi = value;
            }
        }

        private Int32 _yResRoi = -1;
        /// <summary>
        /// If ROI should be used for Statistics this Property should be set to the ROI y resolution.
        /// Usefull in order to avoid Error if runModi is changed during measurement.
        /// (runModi affects only ROI = 0)
        /// </summary>
        public Int32 YresRoi
        {
            get
            {
                return (this._yResRoi);
            }
            set
            {
                this._yResRoi = value;
            }
        }

        #endregion

        #region ListElement class

        /// <summary>
        /// Class representing list elements.
        /// </summary>
        public class ListElement
        {
            /// <summary>
            /// Array of data of distances, amplitudes or 3D coordinates.
            /// </summary>
            public List<double> List
            {
                get;
                private set;
            }

            /// <summary>
            /// Date/Time stamp indicating when data were taken.
            /// </summary>
            public DateTime Timestamp
            {
                get;
                private set;
            }
            
            public Int32 Xres
            {
                get;
                private set;
            }

            public Int32 Yres
            {
                get;
                private set;
            }

            /// <summary>
            /// Set up ListElement with specifyed data.
            /// </summary>
            /// <param name="list">Data array.</param>
            public ListElement(List<double> list, Int32 xres, Int32 yres)
            {
                // Stores the caller's list reference itself, not a copy. Later changes to that
                // list show up in the statistics.
                this.List = list;
                // Stamped with local time at construction.
                this.Timestamp = DateTime.Now;
                this.Xres = xres;
                this.Yres = yres;
            }

            /// <summary>
            /// Set up ListElement with specifyed data.
            /// </summary>
            /// <param name="list">Data array.</param>
            /// <param name="date">Date/Time stamp.</param>
            public ListElement(List<double> list, Int32 xres, Int32 yres, DateTime date)
            {
                this.List = list;
                this.Timestamp = date;
                this.Xres = xres;
                this.Yres = yres;
            }
        };

        #endregion

        /// <summary>
        /// Element data list.
        /// </summary>
        private List<ListElement> _list;

        private Int32 _size;

        /// <summary>
        /// Set up default list.
        /// </summary>
        public Statistics()
        {
            this._list = new List<ListElement>();
            this.MaxSize = 1;
        }

        /// <summary>
        /// Set up list with certain size.
        /// </summary>
        /// <param name="max_size">Max size of ring buffer.</param>
        public Statistics(int max_size)
        {
            this._list = new List<ListElement>();
            this.MaxSize = max_size;
        }

        /// <summary>
        /// Reset statistics list.
        /// </summary>
        public void Reset()
        {
            // Keeps MaxSize and the ROI settings; only the stored frames are dropped.
            lock (this._list)
            {
                this._list.Clear();
            }
        }

        /// <summary>
        /// Add element to list, data are stored in a ring buffer, which is filled cyclically.
        /// </summary>
        /// <param name="data">Data.</param>
        public void AddElementRingBuffering(List<double> data, int xres, int yres)
        {
            AddElementRingBuffering(data, xres, yres, DateTime.Now);
        }

        /// <summary>
        /// Add element to list, data are stored in a ring buffer, which is filled cyclically.
        /// </summary>
        /// <param name="data">Data.</param>
        /// <param name="date">Date/Time stamp.</param>
        public void AddElementRingBuffering(List<double> data, int xres, int yres, DateTime timestamp)
        {
            // The oldest entries are removed before the size check below. A full buffer therefore
            // loses its oldest frame even when the new data are not appended.
            lock (this._list)
            {
                // resize list if it's too big
                while (this._list.Count >= this._size)
                {
                    // remove first item
                    this._list.RemoveAt(0);
                }
                // append data to list                
                if (xres * yres >= data.Count)
                {
                    // Only reached when data.Count is at most xres * yres. Longer data are dropped
                    // with no signal to the caller.
                    this._list.Add(new ListElement(data, xres, yres, timestamp));
                }
            }
        }

        /// <summary>
        /// Add element to list, data are stored in a ring buffer, which is filled cyclically.
        /// </summary>
        /// <param name="data">Data.</param>
        public void AddElementRingBuffering(List<uint> data, int xres, int yres)
        {
            // convert to double, to save code
            List<double> list = new List<double>(data.Count);

            // Each uint converts to double exactly, since double holds every integer up to 2^53.
            foreach (uint value in data)
            {
                list.Add(value);
            }
            // The converted list is new, so the buffer never keeps the caller's list on this path.
            this.AddElementRingBuffering(list, xres, yres, DateTime.Now);
        }

        /// <summary>
        /// Add element to list, data are stored in a ring buffer, which is filled cyclically.
        /// </summary>
        /// <param name="data">Data.</param>
        public void AddElementRingBuffering(List<int> data, int xres, int yres)
        {
            // convert to double, to save code
            List<double> list = new List<double>(data.Count);

            foreach (int value in data)
            {
                list.Add(value);
            }
            this.AddElementRingBuffering(list, xres, yres, DateTime.Now);
        }

        /// <summary>
        /// Add element to list
        /// </summary>
        /// <param name="data">Data.</param>
        public void AddElement(List<uint> data, int xres, int yres)
        {
            // convert to double, to save code
            List<double> list = new List<double>(data.Count);

            foreach (uint value in data)
            {
                list.Add(value);
            }
            this.AddElement(list, xres, yres, DateTime.Now);
        }

        /// <summary>
        /// Add element to list
        /// </summary>
        /// <param name="data">Data.</param>
        public void AddElement(List<int> data, int xres, int yres)
        {
            // convert to double, to save code
            List<double> list = new List<double>(data.Count);
            foreach (int value in data)
            {
                list.Add(value);
            }
            this.AddElement(list, xres, yres, DateTime.Now);
        }

        /// <summary>
        /// Add element to list
        /// </summary>
        /// <param name="data">Data.</param>
        public void AddElement(List<ushort> data, int xres, int yres)
        {
            // convert to double, to save code
            List<double> list = new List<double>(data.Count);

            foreach (ushort value in data)
            {
                list.Add(value);
            }
            this.AddElement(list, xres, yres, DateTime.Now);
        }

        /// <summary>
        /// Add element to list
        /// </summary>
        /// <param name="data">Data.</param>
        public void AddElement(List<float> data, int xres, int yres)
        {
            // convert to double, to save code
            List<double> list = new List<double>(data.Count);

            // Widening float to double is exact.
            foreach (float value in data)
            {
                list.Add(value);
            }
            this.AddElement(list, xres, yres, DateTime.Now);
        }

        /// <summary>
        /// Add element to list
        /// </summary>
        /// <param name="data">Data.</param>
        public void AddElement(List<double> data, int xres, int yres)
        {
            this.AddElement(data, xres, yres, DateTime.Now);
        }

        /// <summary>
        /// Add element to list
        /// </summary>
        /// <param name="data">Data.</param>
        /// <param name="date">Date/Time stamp.</param>
        public void AddElement(List<double> data, int xres, int yres, DateTime timestamp)
        {
            // Unlike AddElementRingBuffering, a full list keeps its old entries and discards the
            // new ones. The list thus holds the first MaxSize frames since the last Reset, and
            // each must also fit in xres * yres.
            lock (this._list)
            {
                // append data to list if queue is not already full
                if (this._list.Count < this._size && xres * yres >= data.Count)
                {
                    this._list.Add(new ListElement(data, xres, yres, timestamp));
                }
            }
        }

        /// <summary>
        /// Get average element.
        /// </summary>
        /// <returns>Average element.</returns>
        public List<float> GetAverage()
        {
            List<float> avgs = new List<float>();
            lock (this._list)
            {
                // No stored frames yields an empty result.
                if (this._list.Count > 0)
                {
                    // Whole-frame mode takes its length from the first entry's element count, not
                    // from Xres * Yres. One entry of a different length makes the whole result
                    // empty.
                    int size = this._list[0].List.Count;
                    if ((this._xResRoi == -1) || (this._yResRoi == -1))
                    {
                        foreach (var elem in this._list)
                        {
                            if (elem.List.Count != size)
                            {
                                return (avgs);
                            }
                        }
                        // avarage
                        for (int i = 0; i < size; i++)
                        {
                            float avg = 0;
                            for (int j = 0; j < this._list.Count; j++)
                            {
                                avg += (float)this._list[j].List[i];
                            }
                            // Divides the float sum by the number of frames. For example, 2, 4 and
                            // 9 at one index give 15 / 3 = 5.
                            avg /= this._list.Count;
                            avgs.Add(avg);
                        }
                    }
                    else
                    {
                        foreach (var elem in this._list)
                        {
                            // Every frame must be at least as large as the ROI in both axes.
                            // Otherwise the result is empty.
                            if ((elem.Xres < this._xResRoi) || (elem.Yres < this._yResRoi))
                            {
                                return (avgs);
                            }
                        }
                        // x is the outer loop, so results come out column by column: the ROI pixel
                        // (i, j) lands at index i * YresRoi + j. GetStdDeviation reads avg in the
                        // same order.
                        for (int i = 0; i < this._xResRoi; i++)
                        {
                            for (int j = 0; j < this._yResRoi; j++)
                            {
                                float avg = 0;
                                foreach (var elem in this._list)
                                {
                                    // Centres the ROI in each frame, and integer division rounds
                                    // odd margins down. With Xres 176 and XresRoi 160, xOffset is
                                    // 8, so ROI pixel (0, 0) reads index 8 + yOffset * 176.
                                    int xOffset = (elem.Xres - this._xResRoi) / 2;
                                    int yOffset = (elem.Yres - this._yResRoi) / 2;
                                    avg += (float)elem.List[i + xOffset + (j + yOffset) * elem.Xres];
                                }
                                avg /= this._list.Count;
                                avgs.Add(avg);
                            }
                        }
                    }
                }
            }
            return (avgs);
        }

        /// <summary>
        /// Get element with standard deviation.
        /// </summary>
        /// <param name="avg">Array of averages.</param>
        /// <returns>Element with standard deviation.</returns>
        public List<float> GetStdDeviation(List<float> avg)
        {
            // avg must come from GetAverage over the same frames and the same ROI settings. It is
            // indexed per pixel in the same order, so it must be at least as long as the result.
            List<float> stds = new List<float>();
            lock (this._list)
            {
                if (this._list.Count > 0)
                {
                    int size = this._list[0].List.Count;
                    if ((this._xResRoi == -1) || (this._yResRoi == -1))
                    {
                        foreach (var elem in this._list)
                        {
                            if (elem.List.Count != size)
                            {
                                return (stds);
                            }
                        }
                        // avarage
                        for (int i = 0; i < size; i++)
                        {
                            float std = 0;
                            for (int j = 0; j < this._list.Count; j++)
                            {
                                std += (float)((this._list[j].List[i] - avg[i]) * (this._list[j].List[i] - avg[i]));
                            }
                            // Population standard deviation, dividing by N rather than N - 1.
                            // Values 1 and 3 with mean 2 give sqrt((1 + 1) / 2) = 1.
                            std /= this._list.Count;
                            std = (float)Math.Sqrt(std);
                            stds.Add(std);
                        }
                    }
                    else
                    {
                        foreach (var elem in this._list)
                        {
                            if ((elem.Xres < this._xResRoi) || (elem.Yres < this._yResRoi))
                            {
                                return (stds);
                            }
                        }
                        // avgcnt walks avg in the same x-outer, y-inner order in which GetAverage
                        // wrote it.
                        int avgcnt = 0;
                        for (int i = 0; i < this._xResRoi; i++)
                        {
                            for (int j = 0; j < this._yResRoi; j++)
                            {
                                float std = 0;
                                foreach (var elem in this._list)
                                {
                                    int xOffset = (elem.Xres - this._xResRoi) / 2;
                                    int yOffset = (elem.Yres - this._yResRoi) / 2;
                                    std += (float)((elem.List[i + xOffset + (j + yOffset) * elem.Xres] - avg[avgcnt]) * (elem.List[i + xOffset + (j + yOffset) * elem.Xres] - avg[avgcnt]));
                                }
                                std /= this._list.Count;
                                std = (float)Math.Sqrt(std);
                                stds.Add(std);
                                avgcnt++;
                            }
                        }
                    }
                }
            }
            return (stds);
        }
    }
}
