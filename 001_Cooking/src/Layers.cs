/// <summary>
/// Unity layer indices as compile-time constants. The nested Masks struct holds the matching bit
/// masks for raycasts and collision queries.
/// </summary>
public struct Layers
{
    public const int Default = 0;
    public const int TransparentFX = 1;
    public const int IgnoreRaycast = 2;
    /// <summary>
    /// Water is 4 and the next layer is 5, so no constant here has the value 3.
    /// </summary>
    public const int Water = 4;
    public const int UI = 5;
    public const int VCam = 6;
    public const int OutlineFood = 7;
    public const int Phone = 8;
    public const int PanColliderForFood = 9;
    public const int FryPan = 10;
    public const int Table = 11;
    public const int Knife = 12;
    public const int Food = 13;
    public const int PostProcess = 14;
    public const int OnlyForFood = 15;
    public const int CuttingBoard = 16;
    public const int Plate = 17;
    public const int DragPlane = 18;
    public const int SeasoningBox = 19;
    public const int SeasoningBoxPlacer = 20;
    public const int FridgeFood = 21;
    public const int Fridge = 22;
    public const int PhoneUI = 23;
    public const int Poster = 24;
    public const int FocusFoodModal = 25;
    public const int FlyingPlayer = 26;
    public const int FoodConnector = 27;
    public const int FlyingFood = 28;

    /// <summary>
    /// Each mask is 1 shifted left by its layer index. For example, Food is layer 13, so its mask
    /// is 1 &lt;&lt; 13 = 8192, and Water at 4 gives 16. Masks can be combined with | so one query
    /// covers several layers. A layer number and its mask must be changed together.
    /// </summary>
    public struct Masks
    {
        /// <summary>
        /// A mask of 0 matches no layer.
        /// </summary>
        public const int Nothing = 0;

        public const int Default = 1;
        public const int TransparentFX = 2;
        public const int IgnoreRaycast = 4;
        public const int Water = 16;
        public const int UI = 32;
        public const int VCam = 64;
        public const int OutlineFood = 128;
        public const int Phone = 256;
        public const int PanColliderForFood = 512;
        public const int FryPan = 1024;
        public const int Table = 2048;
        public const int Knife = 4096;
        public const int Food = 8192;
        public const int PostProcess = 16384;
        public const int OnlyForFood = 32768;
        public const int CuttingBoard = 65536;
        public const int Plate = 131072;
        public const int DragPlane = 262144;
        public const int SeasoningBox = 524288;
        public const int SeasoningBoxPlacer = 1048576;
        public const int FridgeFood = 2097152;
        public const int Fridge = 4194304;
        public const int PhoneUI = 8388608;
        public const int Poster = 16777216;
        public const int FocusFoodModal = 33554432;
    }
}
