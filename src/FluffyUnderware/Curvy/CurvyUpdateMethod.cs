/*
 * Lists the three Unity update callbacks a caller can choose between.
 */
using System.Xml.Serialization;
using UnityEngine;

namespace FluffyUnderware.Curvy
{
    #region ### Enums ###
    public enum CurvyUpdateMethod { Update, LateUpdate, FixedUpdate };
    #endregion
}
