/*
 * States and input kinds shared across the cooking scenes: buttons, cutting, board, food movement
 * and view, pan, knife, mouse operations, photos and the fridge.
 */
namespace Cooking
{
    public enum ButtonState
    {
        Normal, // 正常状态
        Hover, // 鼠标悬停
        Down, // 鼠标按下
        DownLong, // 鼠标长按
        Drag // 拖拽
    }

    public enum CuttingState
    {
        NotTouching, // 未接触
        Falling, // 下落
        AfterCutting
    }

    public enum CuttingViewState
    {
        Inactive,
        Waiting,
        Cutting
    }

    public enum CuttingBoardState
    {
        Hanging, // 待机状态
        Ready // 准备状态
    }

    public enum FoodMovingStates
    {
        Normal,
        Dragging,
        Focusing
    }

    public enum FoodViewState
    {
        InBowl,
        Cutting,
        Cooking,
        /// <summary>
        /// NA stands for a food view that is outside bowl, cutting and cooking.
        /// </summary>
        NA
    }

    public enum FryPanState
    {
        Sleeping,
        Rotating
    }

    public enum KnifeState
    {
        Inactive,
        WaitingMode, // 等待状态
        CuttingMode, // 开始切割状态
        /// <summary>
        /// ToCutting and ToWaiting are in-between states, so code checking for CuttingMode or
        /// WaitingMode will not match during a transition.
        /// </summary>
        ToCutting, // 从等待到切割的过渡状态
        ToWaiting // 从切割到等待的过渡状态
    }

    public enum OperationButton
    {
        Left,
        LeftHold,
        Right,
        Middle,
        /// <summary>
        /// Left hold and left drag are separate values from a plain left click.
        /// </summary>
        LeftDrag
    }

    public enum PhotoState
    {
        Printed,
        Dragging,
        Placed
    }

    public enum RefrigeratorState
    {
        Open,
        Close,
        /// <summary>
        /// ToOpen and ToClose mark the fridge while it is moving between Open and Close.
        /// </summary>
        ToOpen,
        ToClose
    }
}
