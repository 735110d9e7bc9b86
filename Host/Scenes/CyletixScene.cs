// The Cyletix prototype scene: the library's components as a scene of theirs would hold them.
using Cyletix;
using Cyletix.CyletixVisual;
using Cyletix.CyletixVisual.Line.Jitter;
using Cyletix.Physic;
using Cyletix.Prototype;
using Cyletix.Prototype.Audio;
using Cyletix.Prototype.Pool;
using Cyletix.Render;
using Cyletix.Runtime.Prototype;
using Cyletix.Runtime.Render;
using Cyletix.UI;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using static Host.SceneBuilder;

namespace Host
{
    public static class CyletixScene
    {
        /// <summary>
        /// Builds every object in one pass; later steps use objects made earlier, so the label's
        /// background component is wired only at the end.
        /// </summary>
        public static void Build()
        {
            // One material instance is shared: the fader gets it through Set and CameraMaterial
            // through its field, so both work on the same material.
            var fadeMaterial = new Material(Shader.Find("Hidden/CameraFade"));
            var camera = MainCamera(null, new Vector3(0, 1, -10));
            camera.gameObject.AddComponent<CameraFader>().Set("material", fadeMaterial);
            camera.gameObject.AddComponent<CameraMaterial>().material = fadeMaterial;
            camera.gameObject.AddComponent<GlobalShaderValues>();
            var textureCamera = Obj("Texture Camera", null, new Vector3(0, 5, -10), typeof(Camera), typeof(CameraToTexture), typeof(CameraTexture));
            // A depth of -1 makes the texture camera render before any camera with a higher depth.
            textureCamera.GetComponent<Camera>().depth = -1;

            var canvas = Obj("Canvas", null, typeof(Canvas), typeof(GraphicRaycaster));
            Obj("Version", canvas.transform, typeof(TextMeshProUGUI), typeof(VersionText));
            Obj("EventSystem", null, typeof(EventSystem));

            var music = Obj("Music", null, typeof(AudioSource), typeof(LoopMusic), typeof(MuteAudioSourceKey));
            // AudioClip.Create takes its length in samples: 48000 * 2 samples at 48000 Hz is a
            // two-second stereo intro, and 48000 * 8 an eight-second loop; no sample data is
            // written into either clip here.
            music.GetComponent<LoopMusic>()
                .Set("musicStart", AudioClip.Create("Intro", 48000 * 2, 2, 48000, false))
                .Set("musicLoop", AudioClip.Create("Loop", 48000 * 8, 2, 48000, false));

            Obj("Late Lifetime", null, typeof(GameLateLifetimeManager));
            var spinner = Obj("Spinner", null, new Vector3(3, 0, 0));
            Obj("Upright", spinner.transform, new Vector3(0, 1, 0), typeof(FixedRotation)).GetComponent<FixedRotation>().fixRelativePosition = true;

            var player = Obj("Player", null, typeof(Rigidbody2D), typeof(BoxCollider2D));
            // The player is tagged before the checkpoints manager is handed this object.
            player.tag = "Player";
            var checkpoints = new Checkpoint[3];
            for (int i = 0; i < checkpoints.Length; i++)
            {
                // Checkpoints stand at x = 5 * (i + 1), so at 5, 10 and 15. Each has a trigger
                // collider, so bodies pass through and raise trigger events instead of colliding.
                var point = Obj("Checkpoint " + (i + 1), null, new Vector3(5 * (i + 1), 0, 0), typeof(BoxCollider2D), typeof(Checkpoint));
                point.GetComponent<BoxCollider2D>().isTrigger = true;
                checkpoints[i] = point.GetComponent<Checkpoint>();
            }
            // The manager receives the array in build order, first to third.
            var manager = Obj("Checkpoints", null, typeof(CheckpointsManager)).GetComponent<CheckpointsManager>();
            manager.checkpoints = checkpoints;
            manager.player = player;

            var lineMaterial = new Material(Shader.Find("Hidden/Internal-Colored"));
            var line = Obj("Line", null, typeof(GLLineRenderer)).GetComponent<GLLineRenderer>();
            line.positions = new[] { Vector3.zero, Vector3.up, Vector3.right };
            line.material = lineMaterial;
            line.color = new Color32(255, 255, 255, 255);

            // CreatePrimitive gives the cube a MeshFilter, a MeshRenderer and its own BoxCollider,
            // so it ends up with two colliders.
            var cube = GameObject.CreatePrimitive(PrimitiveType.Cube);
            cube.name = "Cube";
            cube.transform.position = new Vector3(-3, 0.5f, 0);
            var meshCollider = Obj("Mesh Collider", cube.transform, typeof(MeshCollider)).GetComponent<MeshCollider>();
            // The child mesh collider reuses the cube's shared mesh rather than getting a mesh of
            // its own.
            meshCollider.sharedMesh = cube.GetComponent<MeshFilter>().sharedMesh;
            // The loader receives an array holding just that one mesh collider.
            Obj("Colliders", null, typeof(MeshCollidersLoader)).GetComponent<MeshCollidersLoader>().Set("meshColliders", new[] { meshCollider });
            var topology = Obj("Topology", null, typeof(MeshTopologyRenderer)).GetComponent<MeshTopologyRenderer>();
            topology.targetMeshFilter = cube.GetComponent<MeshFilter>();
            topology.meshTopology = MeshTopology.Lines;
            var wire = GameObject.CreatePrimitive(PrimitiveType.Sphere);
            wire.name = "Wire Sphere";
            wire.AddComponent<SetMeshTopology>();
            wire.AddComponent<AssignShaderRandomSeed>();
            // The wire sphere shares lineMaterial with the GL line renderer above.
            wire.GetComponent<Renderer>().sharedMaterial = lineMaterial;

            var trail = Obj("Trail", null, typeof(TrailRenderer), typeof(PoolableTrailRenderer), typeof(UnscaledTimeTrailRenderer));
            trail.GetComponent<TrailRenderer>().time = 0.5f;

            var label = Obj("Label", null, new Vector3(0, 3, 0), typeof(TextMeshPro), typeof(TextMeshProBackground));
            var text = label.GetComponent<TextMeshPro>();
            text.text = "Cyletix";
            text.fontSize = 1;
            var background = GameObject.CreatePrimitive(PrimitiveType.Cube);
            background.name = "Background";
            // Passing false to SetParent keeps the cube's local values, so it sits at the label's
            // origin instead of keeping its world placement.
            background.transform.SetParent(label.transform, false);
            var slender = GameObject.CreatePrimitive(PrimitiveType.Capsule);
            slender.name = "Slender";
            slender.transform.position = new Vector3(0, 1, 8);
            Obj("Flicker Light", null, new Vector3(0, 4, 4), typeof(Light), typeof(LightScript)).GetComponent<LightScript>().slender = slender;

            // Wired last, once both the text and the background cube exist; the padding is 0.2
            // wide and 0.1 high.
            label.GetComponent<TextMeshProBackground>().Set("textComp", text).Set("background", background.transform).Set("padding", new Vector2(0.2f, 0.1f));
        }
    }
}
