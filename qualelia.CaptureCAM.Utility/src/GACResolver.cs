/*
 * Hooks the current AppDomain so that when the runtime cannot bind one of a configured set of
 * assembly names, the newest listed version that meets a per-name minimum is loaded instead.
 * AddLoader makes at most one resolver per call, covering only names that no earlier resolver
 * claims, and keeps every resolver in a static list. Each resolver tracks which of its names have
 * been loaded and which have been requested. It detaches the matching event handler once every one
 * of its names has been seen by that event.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using qualelia.CaptureCAM.Utility.GAC;
using qualelia.CaptureCAM.Utility.GAC.Fusion;

namespace qualelia.CaptureCAM.Utility
{
    public class GACResolver
    {
        /// <summary>
        /// Guards creation of the static instances list and the name filtering in AddLoader, which
        /// can run on several threads.
        /// </summary>
        static object instancesLock = new object();
        /// <summary>
        /// Per-instance lock for the two tracking maps, because load and resolve events can fire on
        /// different threads.
        /// </summary>
        object assemblyLock;
        /// <summary>
        /// Simple assembly name to minimum acceptable version; a minimum of 0.0 accepts any
        /// version. Lookups are case-sensitive because the copy made in AddLoader uses the default
        /// string comparer.
        /// </summary>
        Dictionary<string, Version> minVersions;
        /// <summary>
        /// Set to true once a resolve request has arrived for that name; when all entries are true,
        /// the resolve handler is detached.
        /// </summary>
        Dictionary<string, bool> assembliesToResolve;
        /// <summary>
        /// Set to true once an assembly with that name has loaded in the domain; when all entries
        /// are true, the load handler is detached.
        /// </summary>
        Dictionary<string, bool> resolvedAssemblies;

        /// <summary>
        /// Holds every resolver created, so each name is claimed by at most one instance and its
        /// handlers stay reachable.
        /// </summary>
        static List<GACResolver> instances;

        /// <summary>
        /// Starts every name as false in both tracking maps and subscribes to both domain events,
        /// so the instance is live as soon as it is built.
        /// </summary>
        GACResolver(Dictionary<string, Version> assemblies)
        {
            assemblyLock = new object();
            minVersions = assemblies;
            resolvedAssemblies = new Dictionary<string, bool>(minVersions.Count);
            foreach (string assembly in minVersions.Keys)
                resolvedAssemblies[assembly] = false;
            assembliesToResolve = new Dictionary<string,bool>(resolvedAssemblies); //same as above
            AppDomain.CurrentDomain.AssemblyResolve += new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            AppDomain.CurrentDomain.AssemblyLoad += new AssemblyLoadEventHandler(CurrentDomain_AssemblyLoad);
        }

        bool Contains(string assembly)
        {
            return minVersions.ContainsKey(assembly);
        }

        /// <summary>
        /// Null or empty input does nothing. For example, if {A, B} is already registered and {B,
        /// C} arrives, only C goes into a new resolver; if every name is already taken, no resolver
        /// is created.
        /// </summary>
        public static void AddLoader(Dictionary<string, Version> assemblies)
        {
            if (assemblies == null || assemblies.Count <= 0)
                return;
            // Copying lets names be removed without changing the caller's dictionary.
            Dictionary<string, Version> assemblyToAdd = new Dictionary<string, Version>(assemblies);
            lock (instancesLock)
            {
                if (instances == null)
                    instances = new List<GACResolver>();
                // Iterating a snapshot of the names lets assemblyToAdd be changed inside the loop
                // without breaking the enumeration.
                foreach (var i in instances)
                {
                    Dictionary<string, Version> curAssemblies = new Dictionary<string, Version>(assemblyToAdd);
                    foreach (var c in curAssemblies.Keys)
                    {
                        if (i.Contains(c))
                            assemblyToAdd.Remove(c);
                    }
                }
                if (assemblyToAdd.Count <= 0)
                    return;
                instances.Add(new GACResolver(assemblyToAdd));
            }
        }
        /// <summary>
        /// Gathers what AssemblyCacheEnumerator returns for the simple name until GetNextAssembly
        /// gives null, then loads the newest entry that meets the minimum. It returns null when
        /// nothing is found or no entry loads.
        /// </summary>
        static Assembly GetAssembly(System.Reflection.AssemblyName name, Version minVersion)
        {
            List<AssemblyDescription> descriptions = new List<AssemblyDescription>();
            AssemblyCacheEnumerator enumerator = new AssemblyCacheEnumerator(name.Name);
            IAssemblyName aName = enumerator.GetNextAssembly();
            while (aName != null)
            {
                descriptions.Add(new AssemblyDescription(aName));
                aName = enumerator.GetNextAssembly();
            }
            if (descriptions.Count == 0)
                return null;
            // Sorts by version, newest first. With entries 2.0, 3.0 and 2.5 and a minimum of 2.5,
            // the order is 3.0, 2.5, 2.0, so 3.0 is tried first.
            descriptions.Sort((AssemblyDescription a1, AssemblyDescription a2) => { return a2.Version.CompareTo(a1.Version); });
            foreach (var d in descriptions)
            {
                // Version's == compares by value, so a 0.0 minimum means any version is
                // acceptable.
                if (minVersion == new Version(0, 0) || d.Version >= minVersion)
                {
                    try
                    {
                        // Loading by full display name lets binding pick that exact entry. If it
                        // throws, the next older candidate is tried.
                        return Assembly.Load(d.DisplayName);
                    }
                    catch (Exception) //should not happen
                    {
                    }
                }
            }
            return null;
        }
        /// <summary>
        /// Ignores names this instance does not own. After all of its names have loaded, it
        /// unsubscribes from the load event, because nothing is left to track.
        /// </summary>
        void CurrentDomain_AssemblyLoad(object sender, AssemblyLoadEventArgs args)
        {
            AssemblyName name = args.LoadedAssembly.GetName();
            if (!minVersions.ContainsKey(name.Name))
                return;
            qualelia.Logging.qualeliaLogger.DebugFormat("DLL {0} v{1} loaded from {2}", name.Name, name.Version, args.LoadedAssembly.Location);
            lock (assemblyLock)
            {
                resolvedAssemblies[name.Name] = true;
                if (resolvedAssemblies.Values.Where(val => { return !val; }).Count() <= 0)
                    AppDomain.CurrentDomain.AssemblyLoad -= new AssemblyLoadEventHandler(CurrentDomain_AssemblyLoad);
            }
        }
        /// <summary>
        /// Returning null lets other handlers, or the normal failure, deal with names this instance
        /// does not own. The lookup itself runs outside the lock.
        /// </summary>
        Assembly CurrentDomain_AssemblyResolve(object sender, ResolveEventArgs args)
        {
            AssemblyName name = new AssemblyName(args.Name);
            if (!minVersions.ContainsKey(name.Name))
                return null;
            lock (assemblyLock)
            {
                // The name counts as requested even when the lookup below fails. Once every owned
                // name has been requested, this instance stops answering further resolve events.
                assembliesToResolve[name.Name] = true;
                if (assembliesToResolve.Values.Where(val => { return !val; }).Count() <= 0)
                    AppDomain.CurrentDomain.AssemblyResolve -= new ResolveEventHandler(CurrentDomain_AssemblyResolve);
            }
            // The minimum comes from the configured map. The version in the request is used only
            // for its name.
            return GetAssembly(name, minVersions[name.Name]);
        }
    }
}
