using System;
using System.Linq;

using BRASATEC.Data.Conjoint;

namespace BRASATEC.Analysis
{
    /// <summary>
    /// Provides information on parameter indices of a particular model.
    /// </summary>
    public class EffectsParameterIndexHelper
    {
        /// <summary>
        /// Constant signifies that the requested parameter index is not available (perhaps because it doesn't exist).
        /// </summary>
        public const int PARAM_INDEX_NOT_AVAILABLE = -1;

        /// <summary>
        /// An internal sentinel that is distinct from the public -1, so "not yet computed" can be
        /// told apart from a cached "not available".
        /// </summary>
        const int PARAM_INDEX_UNINITIALIZED = -2;

        IAttributeModel model;

        /// <summary>
        /// This is a lazy cache indexed by attribute and level, with each row sized to the largest
        /// level count in the model.
        /// </summary>
        int[][] aaiMainEffects;
        
        int[] aiAttIndices;
        int[] aiParameterCount;

        int iInteractionStartingIdx;
        int[,] aaiInteractionAttIndices;
        int[,] aaiInteractionEffects;

        EffectsParameterIndexHelper()
        {
        }

        /// <summary>
        /// Creates an instance and initializes it with a model to provide parameter indices.
        /// </summary>
        /// <param name="model">model information to use during initialization</param>
        /// <returns>an instance initalized with a given model for providing parameter indices</returns>
        public static EffectsParameterIndexHelper Create(IAttributeModel model)
        {
            EffectsParameterIndexHelper helper = new EffectsParameterIndexHelper();
            helper.SetInformation(model);
            return helper;
        }

        /// <summary>
        /// This computes each attribute's first parameter index and the index where interaction
        /// parameters start, then fills the caches with the uninitialized sentinel.
        /// </summary>
        void SetInformation(IAttributeModel model)
        {
            this.model = model;
            int iCount = this.model.AttributeCount;

            aiAttIndices = new int[iCount];
            aiParameterCount = new int[iCount];

            iInteractionStartingIdx = 0;

            int iMaxLevelCount = 0;
            int iMaxParamCount = 0;

            for (int iAtt = 0; iAtt < iCount; iAtt++)
            {
                switch (this.model.GetAttributeCodingMethod(iAtt))
                {
                    case AttributeCodingMethod.CATEGORY:
                    case AttributeCodingMethod.QSPLINE:
                        // Categories drop one level as the base. For example, 4 levels give 3
                        // parameters.
                        aiParameterCount[iAtt] = this.model.GetAttributeLevelCount(iAtt) - 1;
                        iInteractionStartingIdx += this.model.GetAttributeLevelCount(iAtt) - 1;
                        iMaxLevelCount = Math.Max(iMaxLevelCount, this.model.GetAttributeLevelCount(iAtt));
                        // This adds the running maximum and not this attribute's own count, so the
                        // total is only an upper bound used to size the interaction cache.
                        iMaxParamCount += iMaxLevelCount;
                        break;
                    case AttributeCodingMethod.INTERVAL:
                    case AttributeCodingMethod.LINEAR:
                    case AttributeCodingMethod.PIECEWISE:
                        aiParameterCount[iAtt] = 1;
                        iInteractionStartingIdx++;
                        iMaxLevelCount = Math.Max(iMaxLevelCount, 1);
                        iMaxParamCount++;
                        break;
                    case AttributeCodingMethod.EXCLUDED:
                    default:
                        break;
                }

                // The start index of an attribute is the sum of the parameter counts of all
                // earlier non-excluded attributes. This is recomputed in quadratic time.
                if (iAtt > 0)
                {
                    for (int iLoopAtt = 0; iLoopAtt < iAtt; iLoopAtt++)
                    {
                        switch (this.model.GetAttributeCodingMethod(iLoopAtt))
                        {
                            case AttributeCodingMethod.EXCLUDED:
                                // Ignore excluded attributes
                                continue;
                            case AttributeCodingMethod.CATEGORY:
                            case AttributeCodingMethod.QSPLINE:
                                // parameter count is 0-based.
                                aiAttIndices[iAtt] += this.model.GetAttributeLevelCount(iLoopAtt) - 1;
                                continue;

                            // sums by 1 for these codings.
                            case AttributeCodingMethod.INTERVAL:
                            case AttributeCodingMethod.LINEAR:
                            case AttributeCodingMethod.PIECEWISE:
                                break;
                            default:
                                continue;
                        }
                        aiAttIndices[iAtt] += 1;
                    }
                }
            }

            // Each attribute gets iMaxLevelCount slots, so GetIndex throws for a level at or
            // beyond that maximum.
            aaiMainEffects = new int[iCount][];
            for (int iAtt = 0; iAtt < iCount; iAtt++)
            {
                aaiMainEffects[iAtt] = new int[iMaxLevelCount];
                for (int iLev = 0; iLev < iMaxLevelCount; iLev++)
                {
                    aaiMainEffects[iAtt][iLev] = PARAM_INDEX_UNINITIALIZED;
                }
            }

            aaiInteractionAttIndices = new int[iCount, iCount];
            for (int iR = 0; iR < iCount; iR++)
            {
                for (int iC = 0; iC < iCount; iC++)
                {
                    aaiInteractionAttIndices[iR, iC] = PARAM_INDEX_UNINITIALIZED;
                }
            }

            // The interaction cache is keyed by the two main-effect indices, and those must stay
            // below iMaxParamCount.
            aaiInteractionEffects = new int[iMaxParamCount, iMaxParamCount];
            for (int iR = 0; iR < iMaxParamCount; iR++)
            {
                for (int iC = 0; iC < iMaxParamCount; iC++)
                {
                    aaiInteractionEffects[iR, iC] = PARAM_INDEX_UNINITIALIZED;
                }
            }
        }

        /// <summary>
        /// Obtains the main effect index for a given attribute and level.
        /// </summary>
        /// <param name="iAtt">a 0-based attribute number</param>
        /// <param name="iLev">a 0-based level number</param>
        /// <returns>0-based effect index for a main effect, or -1 if the levels or attributes are invalid for the particular model.</returns>
        public int GetIndex(int iAtt, int iLev)
        {
            // The first call computes the index and stores it, including -1, so later calls skip
            // the switch.
            if (aaiMainEffects[iAtt][iLev] == PARAM_INDEX_UNINITIALIZED)
            {
                int iIdx = -1;
                switch (model.GetAttributeCodingMethod(iAtt))
                {
                    case AttributeCodingMethod.CATEGORY:
                        // Category variables are not allowed to access the base levels.  Return early.
                        if (iLev >= (this.model.GetAttributeLevelCount(iAtt) - 1))
                        {
                            // The base level's -1 is returned without being cached, so it is
                            // recomputed on every call.
                            return iIdx;
                        }
                        iIdx = aiAttIndices[iAtt] + iLev;
                        break;
                    case AttributeCodingMethod.INTERVAL:
                    case AttributeCodingMethod.PIECEWISE:
                        // I assume that accessing the important indices is not a good use, since the index might not exist.
                        iIdx = aiAttIndices[iAtt];
                        break;
                    case AttributeCodingMethod.LINEAR:
                        iIdx = aiAttIndices[iAtt];
                        break;
                    case AttributeCodingMethod.QSPLINE:
                        if (iLev < (this.model.GetAttributeLevelCount(iAtt) - 1))
                        {
                            iIdx = aiAttIndices[iAtt] + iLev;
                        }
                        break;
                    case AttributeCodingMethod.EXCLUDED:
                        // nothing to do.  iIdx is a lost cause for the excluded main effects.
                    default:
                        break;
                }
                // Excluded attributes and unknown codings cache -1 here.
                aaiMainEffects[iAtt][iLev] = iIdx;
            }
            return aaiMainEffects[iAtt][iLev];
        }

        /// <summary>
        /// Obtains the interaction effect index for given attributes and levels.
        /// </summary>
        /// <param name="iAtt1">a 0-based attribute number for one attribute.</param>
        /// <param name="iLev1">a 0-based level number in an attribute</param>
        /// <param name="iAtt2">the other 0-based attribute number</param>
        /// <param name="iLev2">the other 0-based level number in an attribute</param>
        /// <returns>0-based effect index for an interaction effect, or -1 of the levels/attributes are invalid for the particular model.</returns>
        public int GetIndex(int iAtt1, int iLev1, int iAtt2, int iLev2)
        {
            // force the attribute comparison to be in order for the model.
            if (iAtt1 > iAtt2)
            {
                // Swapping puts the lower attribute first, and the interaction offsets assume that
                // order.
                return GetIndex(iAtt2, iLev2, iAtt1, iLev1);
            }

            int iBeginning1 = GetIndex(iAtt1, iLev1);
            int iBeginning2 = GetIndex(iAtt2, iLev2);

            // If either main effect has no parameter, such as a category base level, the
            // interaction has none either.
            if (iBeginning1 == -1 || iBeginning2 == -1)
            {
                return -1;
            }

            // if another start index calculation was requested...
            if (aaiInteractionEffects[iBeginning1, iBeginning2] == PARAM_INDEX_UNINITIALIZED ||
                (aiParameterCount[iAtt1] == 1 && aiParameterCount[iAtt2] == 1))
            {
                int iIdx = -1;
                // Interaction blocks follow all main effects in attribute-pair order: (0,1), (0,2)
                // and so on, then (1,2) and so on.
                int iAttributeStartIdx = iInteractionStartingIdx;

                // Calculate the previous attribute's offset.
                for (int iPrevAtt = 0; iPrevAtt < iAtt1; iPrevAtt++)
                {
                    // loop through the rest of the attributes.
                    for (int iNextAtt = iPrevAtt + 1; iNextAtt < model.AttributeCount; iNextAtt++)
                    {
                        if (!this.model.DoesInteractionExist(iPrevAtt, iNextAtt))
                        {
                            continue;
                        }

                        // add the number of terms that made up the interaction.  Quickly.
                        iAttributeStartIdx += this.model.GetInteractionTermCount(iPrevAtt, iNextAtt);
                    }
                }
                // Add the next attributes in the current attribute position for the interaction
                for (int iNextAtt = iAtt1 + 1; iNextAtt < iAtt2; iNextAtt++)
                {
                    if (!this.model.DoesInteractionExist(iAtt1, iNextAtt))
                    {
                        continue;
                    }

                    iAttributeStartIdx += this.model.GetInteractionTermCount(iAtt1, iNextAtt);
                }
                // now that the offset for the first attribute in the interaction is calculated, put it in place.
                aaiInteractionAttIndices[iAtt1, iAtt2] = iAttributeStartIdx;

                // if the interaction is for a pairwise statement...
                // Since we checked for the main effects index, a return query for a main effect won't be erroneous.
                if (aiParameterCount[iAtt1] == 1)
                {
                    // return early if another attribute is trying to access a level that isn't there.
                    if (iLev2 >= Math.Max(aiParameterCount[iAtt2], 2))
                    {
                        // An out-of-range level returns -1 without caching it.
                        return iIdx;
                    }
                    iIdx = aaiInteractionAttIndices[iAtt1, iAtt2] + iLev2;
                }
                else if (aiParameterCount[iAtt2] == 1)
                {
                    // return early if another attribute is trying to access a level that isn't there.
                    if (iLev1 >= Math.Max(aiParameterCount[iAtt1], 2))
                    {
                        return iIdx;
                    }
                    iIdx = aaiInteractionAttIndices[iAtt1, iAtt2] + iLev1;
                }
                else if ((iLev1 < (this.model.GetAttributeLevelCount(iAtt1) - 1)) &&
                         (iLev2 < (this.model.GetAttributeLevelCount(iAtt2) - 1)))
                {
                    // The block is laid out row-major over non-base levels. For example, with 3 by
                    // 4 levels, (1,2) maps to the start plus 1*3+2, which is the start plus 5.
                    iIdx = aaiInteractionAttIndices[iAtt1, iAtt2] + iLev1 * (this.model.GetAttributeLevelCount(iAtt2) - 1) + iLev2;
                }

                // since there is no default "not available" index, the index is set when evaluated.
                aaiInteractionEffects[iBeginning1, iBeginning2] = iIdx;
            }
            return aaiInteractionEffects[iBeginning1, iBeginning2];
        }
    }
}
