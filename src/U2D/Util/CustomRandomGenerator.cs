/*
 * Deterministic 48-bit linear congruential generator. The state is scrambled from the seed once,
 * each draw advances it and returns its top 31 bits, and every public method builds on those
 * draws. Each Random call uses exactly one draw, so a replay stays in step only if the calls come
 * in the same order.
 */
using System;
using System.Collections.Generic;

namespace U2D.Util
{
    /// <summary>
    /// 由种子决定的伪随机数序列（48位线性同余），同一种子总是得到同一序列，
    /// 战斗因此可以由种子重放。
    /// </summary>
    public class CustomRandomGenerator
    {
        private const long MULTIPLIER = 0x5DEECE66DL;
        private const long MASK = (1L << 48) - 1;

        private long seed;

        public CustomRandomGenerator(long seed)
        {
            // Only the low 48 bits of the seed survive the mask, so seeds that differ only above
            // bit 47 give the same sequence.
            this.seed = (seed ^ MULTIPLIER) & MASK;
        }

        private int Next31()
        {
            seed = (seed * MULTIPLIER + 0xBL) & MASK;
            // Bits 17 to 47 of the state give a value in [0, 2^31), which is never negative.
            return (int)(seed >> 17);
        }

        /// <summary>
        /// [0, num)
        /// </summary>
        public int Random(int num)
        {
            return Next31() % num;
        }

        /// <summary>
        /// [start, end)
        /// </summary>
        public int Random(int start, int end)
        {
            return start + Random(end - start);
        }

        /// <summary>
        /// 按权重选取下标；权重之和不大于0时返回-1。
        /// </summary>
        public int RandomSelect(int[] rates)
        {
            int total = 0;
            foreach (int rate in rates)
            {
                total += rate;
            }
            if (total <= 0)
            {
                return -1;
            }
            // Subtracts the weights in turn: with {2, 0, 3}, r of 0 or 1 picks 0 and r of 2 to 4
            // picks 2. Zero weights are never chosen, and no draw is made when the total is 0 or
            // less.
            int r = Random(total);
            for (int i = 0; i < rates.Length; ++i)
            {
                r -= rates[i];
                if (r < 0)
                {
                    return i;
                }
            }
            return -1;
        }

        public int RandomSelect(GetRateInf[] arr)
        {
            int[] rates = new int[arr.Length];
            for (int i = 0; i < arr.Length; ++i)
            {
                rates[i] = arr[i].GetRate();
            }
            return RandomSelect(rates);
        }

        /// <summary>
        /// 从fromMap的键中选取一个：byRate为true时以值为权重，否则每个键机会相同。
        /// 没有可选的键时返回default(T)。
        /// </summary>
        public T RandomSelect<T, K>(Dictionary<T, K> fromMap, bool byRate)
        {
            // The result depends on the order in which the dictionary enumerates its keys as well
            // as on the draw.
            List<T> keys = new List<T>(fromMap.Keys);
            int[] rates = new int[keys.Count];
            for (int i = 0; i < keys.Count; ++i)
            {
                rates[i] = byRate ? Convert.ToInt32(fromMap[keys[i]]) : 1;
            }
            int index = RandomSelect(rates);
            return index < 0 ? default(T) : keys[index];
        }

        /// <summary>
        /// 从0..M-1中不重复地随机取N个（N不超过M），按取出的先后排列；N等于M时是一个随机排列。
        /// </summary>
        public int[] SelectNFromM(int M, int N)
        {
            int[] all = new int[M];
            for (int i = 0; i < M; ++i)
            {
                all[i] = i;
            }
            int n = Math.Min(N, M);
            for (int i = 0; i < n; ++i)
            {
                // Partial Fisher-Yates shuffle: position i swaps with a random position from i to
                // M-1, using one draw per pick; e.g. M=5, N=2 uses two draws.
                int j = i + Random(M - i);
                int tmp = all[i];
                all[i] = all[j];
                all[j] = tmp;
            }
            int[] result = new int[n];
            Array.Copy(all, result, n);
            return result;
        }
    }
}
