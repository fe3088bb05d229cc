// Stand-in for TriLib (TriLibCore): loads a model file or stream into a placeholder GameObject named after the file,
// calling onProgress, onLoad, onMaterialsLoad (or onError) over the next frames through the engine loop.
using System;
using System.IO;
using UnityEngine;

namespace TriLibCore
{
    /// <summary>Import options; the stand-in builds no meshes or materials, so it reads none of them.</summary>
    public class AssetLoaderOptions : ScriptableObject
    {
    }

    /// <summary>What one load call knows: its file, options and, once loaded, the root GameObject.</summary>
    public class AssetLoaderContext
    {
        public string Filename;
        public string FileExtension;
        public AssetLoaderOptions Options;
        public GameObject WrapperGameObject;
        public GameObject RootGameObject;
    }

    /// <summary>A load error with the context it happened in.</summary>
    public interface IContextualizedError
    {
        Exception GetInnerException();
    }

    public class ContextualizedError<T> : Exception, IContextualizedError
    {
        public T Context { get; }

        public ContextualizedError(Exception inner, T context) : base(inner.Message, inner)
        {
            Context = context;
        }

        public Exception GetInnerException() => InnerException;
    }

    public static class AssetLoader
    {
        static readonly string[] Extensions = { "fbx", "obj", "gltf", "glb", "gltf2", "stl", "ply", "3mf", "dae", "zip" };

        /// <summary>Options with the library's defaults.</summary>
        public static AssetLoaderOptions CreateDefaultLoaderOptions(bool generateAssets = false, bool supressWarning = false)
        {
            // generateAssets and supressWarning are ignored here and the options carry no
            // settings, unlike TriLib, whose default options configure the import.
            AssetLoaderOptions options = ScriptableObject.CreateInstance<AssetLoaderOptions>();
            options.name = "AssetLoaderOptions";
            return options;
        }

        /// <summary>
        /// This stub ignores customContextData, haltTask and isZipFile and never reads the file's
        /// contents, whereas TriLib parses the file and builds real meshes and materials from it.
        /// </summary>
        public static AssetLoaderContext LoadModelFromFile(string path, Action<AssetLoaderContext> onLoad = null,
            Action<AssetLoaderContext> onMaterialsLoad = null, Action<AssetLoaderContext, float> onProgress = null,
            Action<IContextualizedError> onError = null, GameObject wrapperGameObject = null,
            AssetLoaderOptions assetLoaderOptions = null, object customContextData = null, bool haltTask = false,
            Action<AssetLoaderContext> onPreLoad = null, bool isZipFile = false)
        {
            AssetLoaderContext context = NewContext(path, null, wrapperGameObject, assetLoaderOptions);
            Func<Exception> check = () =>
            {
                if (string.IsNullOrEmpty(path) || !File.Exists(path))
                {
                    return new FileNotFoundException("Model file not found: " + path, path);
                }
                if (new FileInfo(path).Length == 0)
                {
                    return new InvalidDataException("Model file is empty: " + path);
                }
                return CheckExtension(context.FileExtension);
            };
            Run(context, check, onPreLoad, onLoad, onMaterialsLoad, onProgress, onError);
            return context;
        }

        /// <summary>
        /// As with the file overload, customContextData, haltTask and isZipFile are ignored and the
        /// stream's bytes are never read, only checked for being readable and non-empty.
        /// </summary>
        public static AssetLoaderContext LoadModelFromStream(Stream stream, string filename = null, string fileExtension = null,
            Action<AssetLoaderContext> onLoad = null, Action<AssetLoaderContext> onMaterialsLoad = null,
            Action<AssetLoaderContext, float> onProgress = null, Action<IContextualizedError> onError = null,
            GameObject wrapperGameObject = null, AssetLoaderOptions assetLoaderOptions = null, object customContextData = null,
            bool haltTask = false, Action<AssetLoaderContext> onPreLoad = null, bool isZipFile = false)
        {
            AssetLoaderContext context = NewContext(filename, fileExtension, wrapperGameObject, assetLoaderOptions);
            Func<Exception> check = () =>
            {
                if (stream == null || !stream.CanRead || (stream.CanSeek && stream.Length == 0))
                {
                    return new InvalidDataException("Model stream is empty: " + filename);
                }
                return CheckExtension(context.FileExtension);
            };
            Run(context, check, onPreLoad, onLoad, onMaterialsLoad, onProgress, onError);
            return context;
        }

        static AssetLoaderContext NewContext(string filename, string extension, GameObject wrapper, AssetLoaderOptions options)
        {
            if (string.IsNullOrEmpty(extension))
            {
                extension = Path.GetExtension(filename ?? string.Empty);
            }
            return new AssetLoaderContext
            {
                Filename = filename,
                FileExtension = (extension ?? string.Empty).TrimStart('.').ToLowerInvariant(),
                WrapperGameObject = wrapper,
                Options = options != null ? options : CreateDefaultLoaderOptions()
            };
        }

        static Exception CheckExtension(string extension)
        {
            return Array.IndexOf(Extensions, extension) >= 0 ? null : new NotSupportedException("Unsupported model format: '" + extension + "'");
        }

        /// <summary>Frame 1: check the source; frame 2: build the hierarchy (onLoad); frame 3: materials done (onMaterialsLoad).</summary>
        static void Run(AssetLoaderContext context, Func<Exception> check, Action<AssetLoaderContext> onPreLoad,
            Action<AssetLoaderContext> onLoad, Action<AssetLoaderContext> onMaterialsLoad,
            Action<AssetLoaderContext, float> onProgress, Action<IContextualizedError> onError)
        {
            Action<Exception> fail = ex =>
            {
                Debug.LogError("TriLib: " + ex.Message);
                onError?.Invoke(new ContextualizedError<AssetLoaderContext>(ex, context));
            };
            EngineLoop.Delay(0f, () =>
            {
                try
                {
                    Exception problem = check();
                    if (problem != null)
                    {
                        fail(problem);
                        return;
                    }
                    onPreLoad?.Invoke(context);
                    onProgress?.Invoke(context, 0.25f);
                }
                catch (Exception ex)
                {
                    fail(ex);
                    return;
                }
                EngineLoop.Delay(0f, () =>
                {
                    try
                    {
                        context.RootGameObject = BuildPlaceholder(context);
                        onLoad?.Invoke(context);
                        onProgress?.Invoke(context, 0.75f);
                    }
                    catch (Exception ex)
                    {
                        fail(ex);
                        return;
                    }
                    EngineLoop.Delay(0f, () =>
                    {
                        try
                        {
                            onProgress?.Invoke(context, 1f);
                            onMaterialsLoad?.Invoke(context);
                        }
                        catch (Exception ex)
                        {
                            fail(ex);
                        }
                    });
                });
            });
        }

        /// <summary>A root named after the file holding one mesh child, under the wrapper when one was given.</summary>
        static GameObject BuildPlaceholder(AssetLoaderContext context)
        {
            string name = Path.GetFileNameWithoutExtension(context.Filename ?? string.Empty);
            if (string.IsNullOrEmpty(name))
            {
                name = "Model";
            }
            GameObject root = new GameObject(name);
            if (context.WrapperGameObject != null)
            {
                root.transform.SetParent(context.WrapperGameObject.transform, false);
            }
            // The mesh child gets a MeshFilter with no mesh and a MeshRenderer with no material,
            // whereas TriLib fills these from the model's geometry and materials.
            GameObject mesh = new GameObject(name + "_Mesh");
            mesh.transform.SetParent(root.transform, false);
            mesh.AddComponent<MeshFilter>();
            mesh.AddComponent<MeshRenderer>();
            return root;
        }
    }
}

namespace TriLib
{
    /// <summary>Named by a using alias only.</summary>
    public class ProfileData
    {
    }
}
