/*
 * Defines a disposable contract for procedure steps, with display text, content, a completion
 * check and initialization, plus enums listing region operations and region kinds.
 */
using System;
using System.ComponentModel;

namespace LFAOIRecipe
{
    internal interface IProcedure : IDisposable
    {
        string DisplayName { get;  }
        object Content { get; }       
    
        bool CheckCompleted();
        void Initial();
    }

    /// <summary>
    /// Null is zero, so an unassigned field of either enum defaults to Null.
    /// </summary>
    public enum RegionOperatType { Null = 0, Union,Difference,Connection,Erosion,Dilation,Fillup,OpeningCircle, ClosingCircle,Threshold,SelectShape,RegionTrans,RegionArray,EdgeDetection }

    public enum RegionType { Null = 0, Point, Line, Rectangle1, Rectangle2,Circle, Ellipse,Region,Operation  }
}
