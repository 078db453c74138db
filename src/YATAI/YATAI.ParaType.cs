/*
 * Small parameter types: a serializable reward (type, index, amount), a serializable cost, and two
 * min/max ranges whose constructors put their bounds in order.
 */
using UnityEngine;

namespace YATAI
{
    [System.Serializable]
    public class Reward
    {
        public enRewardType type;
        public int index;
        public int amount;

        public Reward(enRewardType _type, int _index, int _amount)
        {
            type = _type;
            index = _index;
            amount = _amount;
        }
    }

    [System.Serializable]
    public class Cost
    {
        public enResourceType type;
        public int amount;

        public Cost()
        {
        }
    }

    public class Range<T> where T : System.IComparable
    {
        public Range(T var1, T var2)
        {
            min = var1; max = var2;
            // If the first value compares greater, the bounds are swapped, so Range(5, 2) gives
            // min 2 and max 5.
            if (var1.CompareTo(var2) > 0) { min = var2; max = var1; }
        }
        public T min;
        public T max;
    }

    public class RangeFloat
    {
        public float min;
        public float max;

        public RangeFloat(float var1, float var2)
        {
            this.min = var1 <= var2 ? var1 : var2;
            this.max = var1 <= var2 ? var2 : var1;
        }

        /// <summary>
        /// 범위내의 랜덤 값 반환
        /// </summary>
        /// <returns> min ~ max의 특정 값 반환 </returns>
        public float GetRandom()
        {
            // Uses Unity's float Random.Range, so the result lies between min and max inclusive.
            // When min equals max, that value is returned.
            return UnityEngine.Random.Range(min, max);
        }
    }

}
