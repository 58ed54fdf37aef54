/*
 * Finds the plugins once and hands out the same instances on every later call. Each getter calls
 * Load first. Load scans the program's base directory for matching assemblies and creates every
 * concrete class that implements ISourcePlugin or ITargetPlugin through its parameterless
 * constructor. The lookups by name then search those cached lists.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

using DataWizardNG.Plugins.Api.Interfaces;

namespace DataWizardNG.Plugin.Api.Interfaces
{
    /// <summary>
    /// Finds the source and target plugins in the DataWizardNG.Plugins.*.dll assemblies beside the
    /// running program, creates each once, and hands out those instances.
    /// </summary>
    public static class PluginManager
    {
        private static readonly object lockObject = new object();
        private static List<ISourcePlugin> sourcePlugins;
        private static List<ITargetPlugin> targetPlugins;

        public static IList<ISourcePlugin> GetSourcePlugins()
        {
            Load();
            return sourcePlugins;
        }

        public static IList<ITargetPlugin> GetTargetPlugins()
        {
            Load();
            return targetPlugins;
        }

        public static ISourcePlugin GetSourcePluginByName(string displayName)
        {
            // The match on DisplayName is exact and case-sensitive. With duplicates the first
            // plugin found wins, and with no match the result is null.
            return GetSourcePlugins().FirstOrDefault(x => x.DisplayName == displayName);
        }

        public static ITargetPlugin GetTargetPluginByName(string displayName)
        {
            return GetTargetPlugins().FirstOrDefault(x => x.DisplayName == displayName);
        }

        private static void Load()
        {
            lock (lockObject)
            {
                // sourcePlugins is assigned after targetPlugins, so a non-null value means both
                // lists are complete and the scan is skipped.
                if (sourcePlugins != null)
                    return;

                var sources = new List<ISourcePlugin>();
                var targets = new List<ITargetPlugin>();
                foreach (var file in Directory.GetFiles(AppDomain.CurrentDomain.BaseDirectory, "DataWizardNG.Plugins.*.dll"))
                {
                    foreach (var type in GetPluginTypes(file))
                    {
                        try
                        {
                            // A class that implements both interfaces is added only as a source,
                            // because the target test sits in the else branch. A type with no
                            // public parameterless constructor throws, is logged and is skipped.
                            if (typeof(ISourcePlugin).IsAssignableFrom(type))
                                sources.Add((ISourcePlugin)Activator.CreateInstance(type));
                            else if (typeof(ITargetPlugin).IsAssignableFrom(type))
                                targets.Add((ITargetPlugin)Activator.CreateInstance(type));
                        }
                        catch (Exception ex)
                        {
                            // A plugin whose types cannot load here (no WPF) is left out.
                            Logger.Error("The plugin " + type.FullName + " could not be loaded.", ex);
                        }
                    }
                }

                targetPlugins = targets;
                sourcePlugins = sources;
            }
        }

        private static IEnumerable<Type> GetPluginTypes(string file)
        {
            Type[] types;
            try
            {
                types = Assembly.LoadFrom(file).GetTypes();
            }
            catch (ReflectionTypeLoadException ex)
            {
                // ex.Types holds null for each type that failed to load. The types that did load
                // are still used, and the nulls are filtered out below.
                types = ex.Types;
            }
            catch (Exception ex)
            {
                Logger.Error("The plugin assembly " + file + " could not be loaded.", ex);
                // An assembly that cannot be loaded at all adds no types, and the scan goes on
                // with the next file.
                return new Type[0];
            }

            // Only concrete classes are kept, so interfaces, abstract classes and value types
            // never reach Activator.
            return types.Where(x => x != null && x.IsClass && !x.IsAbstract);
        }
    }
}
