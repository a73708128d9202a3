/*
 * Draws one textured quad in OpenGL from four freely placed corners instead of a position and
 * size. The constructor copies the corner positions and texel coordinates into public arrays and
 * looks up the texture by name. draw changes blend mode, colour and bound texture only when they
 * differ from the last recorded values, then emits the quad. drawShadow emits the same quad in
 * black, scaled toward the shadow point by altitude.
 */
using Tao.OpenGl;

namespace sample
{
    /// <summary>
    /// 4頂点の位置を指定して、OpenGLで四角形を描くレンダラのようなもの
    /// V2(3Dの2.0)の頃からの、2D描画の考え方と3D描画の考え方のの違いを少しでも埋めたかった。(得に透明化)
    /// </summary>
    class TransformableSprite : Sprite
    {
        /// <summary>
        /// 4頂点
        /// </summary>
        private const int N_POINT = 4;

        /// <summary>
        /// 頂点たちのX座標
        /// </summary>
        public float[] px;

        /// <summary>
        /// 頂点たちのY座標
        /// </summary>
        public float[] py;

        /// <summary>
        /// 頂点たちの指すテクスチャのX座標
        /// </summary>
        public float[] pu;

        /// <summary>
        /// 頂点たちの指すテクスチャのY座標
        /// </summary>
        public float[] pv;

        /// <summary>
        /// テクスチャの幅
        /// </summary>
        int texWidth;

        /// <summary>
        /// テクスチャの高さ
        /// </summary>
        int texHeight;

        /// <summary>
        /// 使用するテクスチャ
        /// </summary>
        Texture texture;


        /// <summary>
        /// 頂点座標を指定して四角形を作る
        /// </summary>
        public TransformableSprite(
            float p1x, float p1y, float p2x, float p2y, float p3x, float p3y, float p4x, float p4y, float z,
            string textureName,
            float p1u, float p1v, float p2u, float p2v, float p3u, float p3v, float p4u, float p4v,
            float alpha, AlphaOptions alphaType, float altitude, bool hasShadow)
            : base(z, alpha, alphaType, altitude, hasShadow)
        {
            //座標指定
            px = new float[] { p1x, p2x, p3x, p4x };
            // Index k in each array belongs to corner k + 1, and the quad is emitted in index
            // order, so the corners should follow the quad's outline for GL_QUADS.
            py = new float[] { p1y, p2y, p3y, p4y };
            pu = new float[] { p1u, p2u, p3u, p4u };
            pv = new float[] { p1v, p2v, p3v, p4v };



            //テクスチャをとってくる
            this.texture = texture_dict[textureName];
            // u and v are given in texels and divided by these sizes when drawn. For example, u =
            // 32 on a 64-wide texture maps to 0.5.
            texWidth = texture.Width;
            texHeight = texture.Height;

            // texID is inherited, and draw compares it with the last bound texture.
            texID = texture.textureID;
        }


        /// <summary>
        /// A hidden sprite skips everything, including the shared state updates.
        /// </summary>
        public override void draw()
        {
            if (!Visible) { return; }

            //ブレンド方法が最後に使われたものと違っていたら設定しなおす
            if (lastBlendType != this.AlphaOption)
            {
                // Any mode outside these four cases leaves the previous blend function in place
                // but is still recorded as current.
                switch (this.AlphaOption)
                {
                    case AlphaOptions.normal:
                        Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE_MINUS_SRC_ALPHA);
                        break;
                    case AlphaOptions.addition:
                        Gl.glBlendFunc(Gl.GL_SRC_ALPHA, Gl.GL_ONE);
                        break;
                    case AlphaOptions.multiple:
                        Gl.glBlendFunc(Gl.GL_ZERO, Gl.GL_SRC_COLOR);
                        break;
                    case AlphaOptions.reverse:
                        Gl.glBlendFunc(Gl.GL_ONE_MINUS_DST_COLOR, Gl.GL_ZERO);
                        break;
                }
                lastBlendType = this.AlphaOption;
            }

            //色付けが最後に使われたものと違っていたら設定しなおす
            if (lastUsedColor[0] != color[0] || lastUsedColor[1] != color[1]
                || lastUsedColor[2] != color[2] || lastUsedColor[3] != color[3])
            {
                // All four components are compared before the diffuse material, which carries tint
                // and alpha, is reset.
                Gl.glMaterialfv(Gl.GL_FRONT, Gl.GL_DIFFUSE, color);
                lastUsedColor = color;
            }

            //最後に使われたテクスチャと違っていたら設定しなおす
            if (lastUsedTexture != texID)
            {
                Gl.glBindTexture(Gl.GL_TEXTURE_2D, texID);
                lastUsedTexture = texID;
            }

            //表示ここから

            //頂点の位置に合わせたCG
            Gl.glBegin(Gl.GL_QUADS);
            {
                Gl.glTexCoord2f(pu[0] / texWidth, pv[0] / texHeight);
                Gl.glVertex3f(px[0], py[0], 0);

                Gl.glTexCoord2f(pu[1] / texWidth, pv[1] / texHeight);
                Gl.glVertex3f(px[1], py[1], 0);

                Gl.glTexCoord2f(pu[2] / texWidth, pv[2] / texHeight);
                Gl.glVertex3f(px[2], py[2], 0);

                Gl.glTexCoord2f(pu[3] / texWidth, pv[3] / texHeight);
                Gl.glVertex3f(px[3], py[3], 0);
            }
            Gl.glEnd();

            //表示ここまで
        }

        public override void drawShadow()
        {
            if (!Visible) { return; }

            if (!HasShadow) { return; }


            //黒くする
            colorTemp[0] = 0;
            // The shadow keeps the sprite's alpha with zero RGB. lastUsedColor records this black
            // colour, so the next draw compares against it and resets its own colour.
            colorTemp[1] = 0;
            colorTemp[2] = 0;
            colorTemp[3] = this.color[3];
            Gl.glMaterialfv(Gl.GL_FRONT, Gl.GL_DIFFUSE, colorTemp);
            lastUsedColor = colorTemp;

            Gl.glPushMatrix();

            // At altitude 100 the rate is 0.5, so each vertex moves halfway toward (shadowVpx,
            // shadowVpy). At altitude 0 the shadow matches the quad.
            float differenceSizeRate = (100f / (100f + Altitude));


            //影は高度によって大きくなる
            Gl.glBindTexture(Gl.GL_TEXTURE_2D, texID);
            // The texture is bound here on every call, unlike in draw.
            lastUsedTexture = texID;
            Gl.glBegin(Gl.GL_QUADS);
            {
                Gl.glTexCoord2f(pu[0] / texWidth, pv[0] / texHeight);
                // At rate 0.5, a corner at px 200 with shadowVpx 100 lands at 200 + (-0.5)(100) =
                // 150.
                Gl.glVertex3f(
                    px[0] + (differenceSizeRate - 1) * (px[0] - shadowVpx),
                    py[0] + (differenceSizeRate - 1) * (py[0] - shadowVpy), 0);

                Gl.glTexCoord2f(pu[1] / texWidth, pv[1] / texHeight);
                Gl.glVertex3f(
                    px[1] + (differenceSizeRate - 1) * (px[1] - shadowVpx),
                    py[1] + (differenceSizeRate - 1) * (py[1] - shadowVpy), 0);

                Gl.glTexCoord2f(pu[2] / texWidth, pv[2] / texHeight);
                Gl.glVertex3f(
                    px[2] + (differenceSizeRate - 1) * (px[2] - shadowVpx),
                    py[2] + (differenceSizeRate - 1) * (py[2] - shadowVpy), 0);

                Gl.glTexCoord2f(pu[3] / texWidth, pv[3] / texHeight);
                Gl.glVertex3f(
                    px[3] + (differenceSizeRate - 1) * (px[3] - shadowVpx),
                    py[3] + (differenceSizeRate - 1) * (py[3] - shadowVpy), 0);
            }
            Gl.glEnd();

            Gl.glPopMatrix();
        }
    }
}
