/*
 * Keeps one ThreadPool per machine name in a process-wide static registry. initialise must run
 * before any getThreadPool call, and each call to it replaces the registry with a new one built
 * from the given descriptors.
 */
using System;
using System.Collections;
using System.Collections.Specialized;
using System.Linq;

namespace Sollavo.Util.Threading
{
    public class ThreadPoolFactory
    {
        private static ThreadPoolFactory s_instance;

        private IDictionary m_threadPools = new ListDictionary();

        private ThreadPoolFactory()
        { }

        public static void initialise(MachineDescriptor[] machines)
        {
            s_instance = new ThreadPoolFactory();
            s_instance.createThreadPools(machines);
        }

        public static ThreadPool getThreadPool(string machineName)
        {
            if (s_instance == null) throw new InvalidOperationException("Call initialise on the ThreadPoolFactory first!");

            // An unknown name yields null from the ListDictionary indexer rather than an
            // exception.
            return (ThreadPool)s_instance.ThreadPools[machineName];
        }

        public static ThreadPool getThreadPool(MachineDescriptor machine)
        {
            return getThreadPool(machine.Name);
        }

        private IDictionary ThreadPools
        {
            get { return m_threadPools; }
        }


        private void createThreadPools(MachineDescriptor[] machines)
        {
            foreach (MachineDescriptor machine in machines)
            {
                // Duplicate names keep the pool built from the first descriptor.
                if (!m_threadPools.Contains(machine.Name))
                {
                    // Pool size is CPUCount times ThreadsPerCPU, e.g. 4 CPUs at 2 threads each
                    // gives 8.
                    m_threadPools.Add(machine.Name, new ThreadPool(machine.CPUCount * machine.ThreadsPerCPU));
                }
            }
        }
    }
}
