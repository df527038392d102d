/*
 * Holds one inspection outcome for a die and image, with its category, error codes and Halcon
 * regions. It passes when there are no codes or every code is zero, and the readable texts are
 * rebuilt from the codes on each read.
 */
using HalconDotNet;
using System;

namespace LFAOIRecipe
{
    public class InspectResultItem
    {
        public enum Categoty
        {
            Unknown,
            Frame,
            IC,
            Bond,
            Wire,
            Epoxy
        }

        public InspectResultItem()
        {
            // -1 marks a result not yet tied to a die, while ImageIndex stays 0.
            DieIndex = -1;
        }

        public bool IsDetectOK()
        {
            // Null or empty codes count as passing, and one nonzero code fails: {0, 3} returns
            // false.
            if(ErrorCodes == null || ErrorCodes.Length == 0) return true;
            else
            {
                foreach (int errorCode in ErrorCodes)
                    if(errorCode != 0)
                        return false;
                return true;
            }
        }

        public int DieIndex { set; get; }
        public int ImageIndex { set; get; }
        public Categoty InspectCategoty { set; get; }
        public String InspectID { set; get; }
        public int[] ErrorCodes { set; get; }
        public String[] ErrorTexts
        {
            get
            {
                // A mixed array such as {0, 3} maps every code, zero included, to its own
                // description, giving two texts.
                if(ErrorCodes == null || ErrorCodes.Length == 0)
                    return new string[] { "None" };
                else if(IsDetectOK())
                    return new string[] { "OK" };
                else
                {
                    String[] strs = new string[ErrorCodes.Length];
                    for(int i=0; i< ErrorCodes.Length; i++)
                        strs[i] = InspectNode.DieErrorDescript(ErrorCodes[i]);
                    return strs;
                }
            }
        }
        public String QualifiedDescript { set; get; }        
        public String ResultDescript { set; get; }        
        public HObject DetectRegion { set; get; }
        public HObject ResultRegion { set; get; } 
    }
}
