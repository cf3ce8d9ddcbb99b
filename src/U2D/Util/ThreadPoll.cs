/*
 * A fixed set of worker threads that run queued TASK callbacks with two arguments each. With
 * shareQueue, every thread waits on one queue and one semaphore; otherwise each thread owns its
 * own pair, and Dispatch picks one by index modulo the thread count. Every enqueue happens under a
 * lock on its queue and is followed by one semaphore release, which wakes one waiting worker to
 * dequeue and run the message. Threads start inside the constructor, call ENTER first and LEAVE
 * when their loop ends, and setting Exit to true ends the loops.
 */
using System.Collections;
using System.Threading;
using System.Timers;

namespace U2D.Util
{
    public class ThreadPoll
    {
        public delegate void ENTER();
        public delegate void LEAVE();
        public delegate void TASK(object lparam, object wparam);
        private string pollName;
        private int maxThreadNum;

        private Thread[] threadList; //线程数组
        private bool shareQueue; //共享队列
        private Queue[] queueList; //队列数组
        private ENTER[] enterList;
        private LEAVE[] leaveList;
        /// <summary>
        /// One semaphore per queue; its count tracks queued messages plus the extra permits
        /// released by Exit.
        /// </summary>
        private Semaphore[] semaList;
        private bool isExit;
        internal class MSG
        {
            public TASK task;
            public object lparam;
            public object wparam;
            public MSG(TASK task, object lparam, object wparam)
            {
                this.task = task;
                this.lparam = lparam;
                this.wparam = wparam;
            }
        }


        /// <summary>
        /// Threads start before the constructor returns. threadNum must be at least 1, because it
        /// is the modulus in every queue and semaphore lookup.
        /// </summary>
        public ThreadPoll(string pollName, int threadNum, bool shareQueue, ThreadPriority priority, ENTER enter, LEAVE leave)
        {
            this.shareQueue = shareQueue;
            maxThreadNum = threadNum;
            this.pollName = pollName;
            //初始化队列
            if (this.shareQueue)
            {
                queueList = new Queue[1];
                semaList = new Semaphore[1];
                queueList[0] = new Queue();
                // Zero initial permits, so workers block until the first message arrives.
                semaList[0] = new Semaphore(0, int.MaxValue);
            }
            else
            {
                queueList = new Queue[threadNum];
                semaList = new Semaphore[threadNum];
                for (int i = 0; i < threadNum; i++)
                {
                    queueList[i] = new Queue();
                    semaList[i] = new Semaphore(0, int.MaxValue);
                }
            }
            
            threadList = new Thread[threadNum];
            enterList = new ENTER[threadNum];
            leaveList = new LEAVE[threadNum];
            for (int i = 0; i < threadNum; i++)
            {
                Thread t = new Thread(new ParameterizedThreadStart(ThreadRun));
                threadList[i] = t;
                enterList[i] = enter;
                leaveList[i] = leave;
                t.Priority = priority;
                // In shared mode every thread gets index 0 and uses the single queue and
                // semaphore.
                if (this.shareQueue)
                    t.Start(0);
                else
                    t.Start(i);
            }
        }

        private void ThreadRun(object _index)
        {
            int index = (int)_index;
            Queue curQueue = getQueueList(index);
            Semaphore curSema = getSemaList(index);

            if(enterList[index] != null)
                enterList[index]();

            // Exit is only checked after a wait returns; setting Exit releases the semaphores so
            // a thread blocked on an empty queue wakes up and leaves.
            while (!isExit)
            {
                //等待允许读操作
                if (curSema.WaitOne())
                {
                    MSG curMsg = null;
                    // Every Enqueue is followed by exactly one Release; the extra releases made on
                    // exit may find the queue empty.
                    lock (curQueue)
                    {
                        if (curQueue.Count > 0)
                            curMsg = (MSG)curQueue.Dequeue();
                    }
                    if (null != curMsg)
                    {
                        TASK cur_task = curMsg.task;
                        object lParam = curMsg.lparam; ;
                        object wParam = curMsg.wparam;
                        if (null != cur_task)
                            cur_task(lParam, wParam);
                    }
                }
            }

            // Messages still queued when a thread leaves its loop are not run.
            if (leaveList[index] != null)
                leaveList[index]();
        }

        /// <summary>
        /// Always targets queue 0, which in non-shared mode belongs to thread 0 alone.
        /// </summary>
        public void DispatchService(TASK task, object lparam, object wparam)
        {
            if (null != task)
            {
                Queue curQueue = getQueueList(0);
     
                Semaphore curSema = getSemaList(0);

                lock (curQueue)
                {
                    curQueue.Enqueue(new MSG(task, lparam, wparam));
                }

                curSema.Release();
            }
        }

        /// <summary>
        /// The index is wrapped by getQueueList: with 4 threads, i = 6 goes to queue 2 and i = -3
        /// to queue 3; in shared mode i is ignored.
        /// </summary>
        public void Dispatch(int i, TASK task, object lparam, object wparam)
        {
            if (null != task)
            {
                Queue curQueue;
                Semaphore curSema;
                if (shareQueue)
                {
                    curQueue = getQueueList(0);
                    curSema = getSemaList(0);
                }
                else
                {
                    curQueue = getQueueList(i);
                    curSema = getSemaList(i);
                }
                
                lock (curQueue)
                {
                    curQueue.Enqueue(new MSG(task, lparam, wparam));
                }

                curSema.Release();
            }
        }

        private Semaphore getSemaList(int i)
        {
            // The sign is dropped before wrapping by the thread count.
            if (i < 0)
                i = (-1) * i;
            return semaList[(i) % maxThreadNum];
        }

        private Queue getQueueList(int i)
        {
            if (i < 0)
                i = (-1) * i;
            return queueList[(i) % maxThreadNum];
        }

        public string PollName { get { return pollName; } }
        public bool Exit
        {
            set
            {
                isExit = value;
                // Each semaphore gets one permit per thread, so in shared mode every worker
                // sharing it can wake; setting false only clears the flag and restarts nothing.
                if (value)
                {
                    foreach (Semaphore sema in semaList)
                        sema.Release(maxThreadNum);
                }
            }
        }
    }
}
