using System;

namespace ActiveDesktopUI_WPF
{
    /// <summary>
    /// Square flat button that toggles between playing and paused. It shows the action a click
    /// will take, and hands each new state on to onChange.
    /// </summary>
    class PlayPauseButton : SquareButton
    {
        public enum State { PLAYING, PAUSED };

        private State state;

        public PlayPauseButton(double size, Action<State> onChange, State state)
            : base(size, size, glyph(state), () => { })
        {
            this.state = state;
            this.FontStyle = System.Windows.FontStyles.Normal;

            this.Click += (s, a) =>
            {
                this.state = this.state == State.PLAYING ? State.PAUSED : State.PLAYING;
                this.Content = glyph(this.state);
                onChange(this.state);
            };
        }

        private static string glyph(State state)
        {
            return state == State.PLAYING ? "\u275A\u275A" : "\u25B6";
        }
    }
}
