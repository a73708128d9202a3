/*
 * Splits animations into a read-only output side and an input side. The output side holds offsets
 * for location, angle, Z and altitude, plus an alpha factor and a color; the input side recomputes
 * them for a given time.
 */
using System.Drawing;
using sample.MoveUtility;
using sample;

namespace sample.Animation
{
    // アニメーションオブジェクト全てが実装するインタフェース
    //
    // アニメーションオブジェクトとは、
    //   ・ある時点におけるこのオブジェクトの出力を計算して
    //     他の全てのオブジェクトが参照できるようにする仕事をするオブジェクト
    //   ・その出力値を変更しない
    //
    internal interface IAnimationOutput
    {
        int	Length {get;}
        System.Drawing.SizeF OffsetLocation {get;}
        Angle OffsetAngle {get;}
        float OffsetZ {get;}
        float OffsetAltitude {get;}
        float FactorAlpha { get;}
        Color OffsetColor { get;}
    }


    // アニメーションオブジェクトの入力に対する操作が
    // できるようにするインタフェース
    //
    internal interface IAnimation : IAnimationOutput
    {
        /// <summary>
        /// Sets the time that the output values are computed for.
        /// </summary>
        void	Update(int t);
    }
}
