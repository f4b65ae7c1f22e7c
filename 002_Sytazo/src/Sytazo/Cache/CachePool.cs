/*
 * A lazily filled cache: the first read of a key calls the factory and keeps its result for every
 * later read of the same key.
 */
using System;
using System.Collections.Generic;

namespace Sytazo.Cache
{
    /// <summary>
    /// 按键缓存由工厂方法创建的值。
    /// </summary>
    public class CachePool<TKey, TValue>
    {
        private readonly Dictionary<TKey, TValue> _values = new Dictionary<TKey, TValue>();
        private readonly Func<TKey, TValue> _factory;
        private readonly bool _isThreadSafe;

        /// <summary>
        /// 创建缓存池。
        /// </summary>
        /// <param name="factory">缓存中没有某个键时，用于创建其值的方法。</param>
        /// <param name="isThreadSafe">为 true 时，读取加锁以便多线程使用。</param>
        public CachePool(Func<TKey, TValue> factory, bool isThreadSafe)
        {
            _factory = factory ?? throw new ArgumentNullException(nameof(factory));
            _isThreadSafe = isThreadSafe;
        }

        /// <summary>
        /// 获取键对应的值，第一次读取时创建。
        /// </summary>
        public TValue this[TKey key]
        {
            get
            {
                if (!_isThreadSafe)
                {
                    return GetOrCreate(key);
                }

                lock (_values)
                {
                    return GetOrCreate(key);
                }
            }
        }

        private TValue GetOrCreate(TKey key)
        {
            if (!_values.TryGetValue(key, out var value))
            {
                value = _factory(key);
                _values[key] = value;
            }

            return value;
        }
    }
}
