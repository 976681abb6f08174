/*
 * Index walking over the vertices of an outline. A closed outline (isLoop, the default) wraps from
 * the last vertex to the first and back; an open one answers -1 past either end. Insert records
 * one vertex inserted into the outline, so indices taken before the insert can be mapped to the
 * new numbering.
 */
namespace HomeTypeCore
{
    public class LoopData
    {
        //是否闭合（首尾相连）
        public bool isLoop = true;

        int length;
        //最近一次插入点的下标，-1 表示没有插入
        int insertIndex = -1;

        public LoopData(int count)
        {
            length = count;
        }

        public int Length
        {
            get { return length; }
        }

        /// <summary>
        /// 下一个点：闭合时最后一个点的下一个是 0；不闭合时返回 -1。
        /// </summary>
        public int NextNode(int i)
        {
            if (length <= 0)
                return -1;

            int next = i + 1;
            if (next >= length)
            {
                if (!isLoop)
                    return -1;
                next = next % length;
            }
            return next;
        }

        /// <summary>
        /// 上一个点：闭合时 0 的上一个是最后一个点；不闭合时返回 -1。
        /// </summary>
        public int PreNode(int i)
        {
            if (length <= 0)
                return -1;

            int pre = i - 1;
            if (pre < 0)
            {
                if (!isLoop)
                    return -1;
                pre = ((pre % length) + length) % length;
            }
            return pre;
        }

        /// <summary>
        /// 记录在 index 处插入了一个点（Length 为插入后的点数）。
        /// </summary>
        public void Insert(int index)
        {
            insertIndex = index;
        }

        /// <summary>
        /// 插入前的下标在插入后的下标：位于插入点及其后的点后移一位。
        /// </summary>
        public int GetInsertIndex(int old)
        {
            if (insertIndex >= 0 && old >= insertIndex)
                return old + 1;
            return old;
        }

        /// <summary>
        /// 从 a 向前走到 b 的步数（闭合时绕回）；不闭合且 b 在 a 之前时返回 -1。
        /// </summary>
        public int DistanceForward(int a, int b)
        {
            if (length <= 0)
                return -1;

            int d = b - a;
            if (d < 0)
            {
                if (!isLoop)
                    return -1;
                d = ((d % length) + length) % length;
            }
            return d;
        }
    }
}
