/*
 * Keeps the stroke points gathered for each input source until a caller takes them. Each collect
 * call appends a batch of stylus points to the collection for its id, creating that collection on
 * the first batch. PopStrokePointDetails hands the collection over and forgets it. Id -1 goes to
 * one separate slot instead of the dictionary. RemoveCollectStrokePointDetail throws away a partly
 * gathered collection when collecting cannot finish, so its points do not carry into the next
 * stroke on the same id.
 */
using System.Collections.Generic;
using System.Windows.Input;

namespace Sytazo.Paint.Inks
{
    /// <summary>
    /// 书写墨迹记录器
    /// </summary>
    internal class WritingInkRecorder
    {
        /// <summary>
        /// 取出一个暂时存放的墨迹点集合信息
        /// </summary>
        /// <param name="id">资源来源的唯一标识</param>
        /// <returns>墨迹点的集合信息，未找到时为null</returns>
        public StrokePointCollection PopStrokePointDetails(int id)
        {
            // The single slot for id -1 is returned and cleared in one step, so a second pop
            // returns null until new points are collected.
            if (IsMouse(id))
            {
                var tempDetails = MouseStrokePointDetailsList;
                MouseStrokePointDetailsList = null;
                return tempDetails;
            }

            // For an unknown id, TryGetValue leaves the out variable null, and that null is
            // returned as is. A found entry is removed, so each collection is handed out only
            // once.
            if (StrokePointDetailsList.TryGetValue(id, out var strokePointDetails))
            {
                StrokePointDetailsList.Remove(id);
            }

            return strokePointDetails;
        }

        /// <summary>
        /// 收集墨迹点集合信息
        /// </summary>
        /// <param name="stylusPointCollectionInfo">墨迹点的集合信息</param>
        public void CollectStrokePointDetails(DynamicRenderer.StylusPointCollectionInfo stylusPointCollectionInfo)
        {
            // Takes the device id and the point batch out of the info object and passes them to
            // the overload below.
            CollectStrokePointDetails(
                stylusPointCollectionInfo.StrokeInfo.StylusDeviceId
                , stylusPointCollectionInfo.StylusPoints
            );
        }

        /// <summary>
        /// 收集墨迹点的集合信息
        /// </summary>
        /// <param name="id">笔迹断定的唯一标识</param>
        /// <param name="stylusPoints">墨迹点集合</param>
        public void CollectStrokePointDetails(int id, StylusPointCollection stylusPoints)
        {
            if (IsMouse(id))
            {
                if (MouseStrokePointDetailsList == null)
                {
                    MouseStrokePointDetailsList = new StrokePointCollection();
                }

                AddStrokePointCollection(MouseStrokePointDetailsList, stylusPoints);
                return;
            }

            // Later batches for the same id are appended to the collection made here, so passing
            // the same batch twice stores its points twice.
            if (!StrokePointDetailsList.TryGetValue(id, out var strokePointDetails))
            {
                strokePointDetails = new StrokePointCollection();
                StrokePointDetailsList[id] = strokePointDetails;
            }

            AddStrokePointCollection(strokePointDetails, stylusPoints);
        }

        /// <summary>
        /// 无法成功收集时默认会存在未收集完成的临时数据，必须调用此方法及时释放
        /// </summary>
        /// <param name="strokeInfoStylusDeviceId">笔迹断定的唯一标识</param>
        public void RemoveCollectStrokePointDetail(int strokeInfoStylusDeviceId)
        {
            if (IsMouse(strokeInfoStylusDeviceId))
            {
                MouseStrokePointDetailsList = null;
                return;
            }

            // Removing an id that holds nothing does nothing, since Dictionary.Remove just returns
            // false.
            StrokePointDetailsList.Remove(strokeInfoStylusDeviceId);
        }

        //触屏资源来源的唯一标识与墨迹之间的对应字典
        private Dictionary<int, StrokePointCollection> StrokePointDetailsList { get; } =
            new Dictionary<int, StrokePointCollection>();

        //鼠标书写的墨迹点集合
        private StrokePointCollection MouseStrokePointDetailsList { get; set; }

        /// <summary>
        /// Only -1 counts as the separate slot; every other id, including 0, goes through the
        /// dictionary.
        /// </summary>
        private static bool IsMouse(int id)
        {
            return id == DynamicRenderer.MouseId;
        }

        private static void AddStrokePointCollection(StrokePointCollection strokePointCollection,
                                                     StylusPointCollection stylusPointCollection)
        {
            foreach (var stylusPoint in stylusPointCollection)
            {
                strokePointCollection.Add(stylusPoint);
            }
        }
    }
}
