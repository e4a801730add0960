// Stand-in for Futile, the game's sprite library: plain nodes and an atlas manager that reads TexturePacker frame lists.
using System;
using System.Collections.Generic;
using System.IO;
using Newtonsoft.Json.Linq;
using UnityEngine;

public static class Futile
{
    public static FAtlasManager atlasManager = new FAtlasManager();
}

// Resolves asset paths against the active mod's folder, which the host sets.
public static class AssetManager
{
    public static string modFolder = "mod";
    public static string ResolveFilePath(string path) => Path.Combine(modFolder, path);
}

public class FAtlasElement
{
    public string name;
    public Vector2 uvTopLeft, uvBottomLeft, uvTopRight;
}

public class FAtlas
{
    public string name;
    public Dictionary<string, FAtlasElement> _elementsByName = new Dictionary<string, FAtlasElement>();
}

public class FAtlasManager
{
    private readonly Dictionary<string, FAtlas> atlases = new Dictionary<string, FAtlas>();
    private readonly Dictionary<string, FAtlasElement> elements = new Dictionary<string, FAtlasElement>();

    public FAtlasManager()
    {
        // The game's own stock elements that the stand-in PlayerGraphics uses.
        foreach (string name in new[] { "Futile_White", "BodyA", "HipsA", "HeadA0", "LegsA0", "PlayerArm0", "OnTopOfTerrainHand", "FaceA0" })
            LoadImage(name);
    }

    public FAtlas LoadAtlas(string path)
    {
        if (atlases.TryGetValue(path, out FAtlas loaded)) return loaded;
        // Only the frame rectangles are read and no image is loaded, unlike Futile, which also
        // loads the atlas texture and handles rotated and trimmed frames that are taken as plain
        // rectangles here.
        JObject data = JObject.Parse(File.ReadAllText(AssetManager.ResolveFilePath(path + ".txt")));
        float width = (float)data["meta"]["size"]["w"], height = (float)data["meta"]["size"]["h"];
        FAtlas atlas = new FAtlas { name = path };
        foreach (JProperty frame in data["frames"])
        {
            JToken rect = frame.Value["frame"];
            float x = (float)rect["x"] / width, right = ((float)rect["x"] + (float)rect["w"]) / width;
            float top = 1f - (float)rect["y"] / height, bottom = 1f - ((float)rect["y"] + (float)rect["h"]) / height;
            string name = frame.Name.EndsWith(".png") ? frame.Name.Substring(0, frame.Name.Length - 4) : frame.Name;
            Add(atlas, new FAtlasElement { name = name, uvTopLeft = new Vector2(x, top), uvBottomLeft = new Vector2(x, bottom), uvTopRight = new Vector2(right, top) });
        }
        return atlases[path] = atlas;
    }

    // One element named by the path, covering its whole image.
    public FAtlas LoadImage(string path)
    {
        if (atlases.TryGetValue(path, out FAtlas loaded)) return loaded;
        FAtlas atlas = new FAtlas { name = path };
        Add(atlas, new FAtlasElement { name = path, uvTopLeft = new Vector2(0f, 1f), uvBottomLeft = Vector2.zero, uvTopRight = new Vector2(1f, 1f) });
        return atlases[path] = atlas;
    }

    private void Add(FAtlas atlas, FAtlasElement element)
    {
        atlas._elementsByName[element.name] = element;
        elements[element.name] = element;
    }

    public FAtlasElement GetElementWithName(string elementName)
    {
        if (elements.TryGetValue(elementName, out FAtlasElement element)) return element;
        throw new Exception("Couldn't find element named '" + elementName + "'");
    }
}

public class FNode
{
    public FContainer container;
    public float x, y, rotation, scaleX = 1f, scaleY = 1f;
    public bool isVisible = true;

    public void RemoveFromContainer() => container?.RemoveChild(this);

    public void MoveToBack()
    {
        if (container == null) return;
        container.children.Remove(this);
        container.children.Insert(0, this);
    }

    public void MoveBehindOtherNode(FNode other) => MoveNextTo(other, 0);
    public void MoveInFrontOfOtherNode(FNode other) => MoveNextTo(other, 1);

    private void MoveNextTo(FNode other, int offset)
    {
        if (container == null || other == this || other.container != container) return;
        container.children.Remove(this);
        container.children.Insert(container.children.IndexOf(other) + offset, this);
    }
}

public class FContainer : FNode
{
    public readonly List<FNode> children = new List<FNode>();

    public void AddChild(FNode node)
    {
        node.RemoveFromContainer();
        children.Add(node);
        node.container = this;
    }

    public void RemoveChild(FNode node)
    {
        if (children.Remove(node)) node.container = null;
    }
}

public class FSprite : FNode
{
    public FAtlasElement element;
    public Color color = Color.white;
    public float anchorX = 0.5f, anchorY = 0.5f;

    public FSprite(string elementName, bool quadType = true)
    {
        element = Futile.atlasManager.GetElementWithName(elementName);
    }
}

public class TriangleMesh : FSprite
{
    public Vector2[] vertices, UVvertices;

    public TriangleMesh(string elementName, Triangle[] triangles, bool customColor, bool atlasIsRoot = false) : base(elementName)
    {
        int count = 0;
        foreach (Triangle t in triangles) count = Math.Max(count, Math.Max(t.a, Math.Max(t.b, t.c)) + 1);
        vertices = new Vector2[count];
        UVvertices = new Vector2[count];
    }

    public class Triangle
    {
        public int a, b, c;
        public Triangle(int a, int b, int c) { this.a = a; this.b = b; this.c = c; }
    }
}
