/*
 * A first-in, first-out queue of stylus points with a fixed capacity, kept in a ring buffer. Index 0
 * is the oldest point, and queued points can be read and replaced by index, which the stroke tip
 * builders use to hold and reshape the newest points of a stroke.
 */
using System;
using System.Windows.Input;

namespace Sytazo.Paint.Inks
{
    internal class StylusPointQueue
    {
        private readonly StylusPoint[] _items;
        private int _head;

        /// <summary>
        /// 创建最多容纳 <paramref name="capacity"/> 个点的队列
        /// </summary>
        public StylusPointQueue(int capacity)
        {
            _items = new StylusPoint[capacity];
        }

        /// <summary>
        /// 队列中的点数
        /// </summary>
        public int Count { get; private set; }

        /// <summary>
        /// 按序号读写队列中的点，0 为最早入队的点
        /// </summary>
        public StylusPoint this[int index]
        {
            get { return _items[Slot(index)]; }
            set { _items[Slot(index)] = value; }
        }

        /// <summary>
        /// 把点加到队尾
        /// </summary>
        public void Enqueue(StylusPoint stylusPoint)
        {
            if (Count == _items.Length)
            {
                throw new InvalidOperationException("StylusPointQueue is full.");
            }

            _items[(_head + Count) % _items.Length] = stylusPoint;
            Count++;
        }

        /// <summary>
        /// 取出队首的点
        /// </summary>
        public StylusPoint Dequeue()
        {
            var stylusPoint = this[0];
            _items[_head] = default(StylusPoint);
            _head = (_head + 1) % _items.Length;
            Count--;
            return stylusPoint;
        }

        /// <summary>
        /// 清空集合，再按从早到晚的顺序放入队列中的所有点
        /// </summary>
        public void CopyToStylusPointCollection(StylusPointCollection stylusPointCollection)
        {
            stylusPointCollection.Clear();
            for (var i = 0; i < Count; i++)
            {
                stylusPointCollection.Add(this[i]);
            }
        }

        private int Slot(int index)
        {
            if (index < 0 || index >= Count)
            {
                throw new ArgumentOutOfRangeException(nameof(index));
            }

            return (_head + index) % _items.Length;
        }
    }
}
