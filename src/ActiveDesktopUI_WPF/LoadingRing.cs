/*
 * Shows a busy indicator made of five small white dots, each moved around a circle as wide as the
 * control by its own storyboard, with start times staggered so the dots trail one another. The
 * constructor and reset build the dots through init. animate makes them visible and arms each
 * storyboard to begin once its dot is loaded. stop stores one callback in a static field and marks
 * each animation as ending. Each storyboard restarts itself on completion until it is ending; the
 * first one to finish after that runs the callback and clears it.
 */
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Shapes;

namespace ActiveDesktopUI_WPF
{
    class LoadingRing : Grid
    {
        /// <summary>
        /// Owns the storyboard for one ellipse; the Page instance serves as the name scope and as
        /// the containing object passed to Begin.
        /// </summary>
        public class PathAnimation : Page
        {
            private Ellipse circle;
            private Storyboard pathAnimationStoryboard;
            /// <summary>
            /// Set by end; tells the Completed handler to run the shared callback instead of
            /// restarting.
            /// </summary>
            private bool ending = false;

            public PathAnimation(Ellipse circle, double size, double beginTime)
            {
                this.circle = circle;

                // Each instance gets its own scope, so all five can register the same transform
                // name without clashing; RegisterName below registers into this scope.
                NameScope.SetNameScope(this, new NameScope());

                TranslateTransform animatedTranslateTransform = new TranslateTransform();
                this.RegisterName("AnimatedTranslateTransform", animatedTranslateTransform);
                // The animations move this transform, so the ellipse is offset from its margin
                // position rather than laid out again.
                circle.RenderTransform = animatedTranslateTransform;

                double ACCELERATION_RATIO = 0.5;
                double DECELERATION_RATIO = 0.5;
                double ANIMATION_DURATION = 2;
                double INITIAL_BEGIN_TIME = 0.1;

                PathGeometry animationPath = new PathGeometry();
                PathFigure pFigure = new PathFigure();
                // Four clockwise quarter arcs of radius size/2 return to the start point, tracing
                // one full circle of diameter size below it; for size 100 the waypoints are
                // (50,50), (0,100), (-50,50), (0,0).
                pFigure.StartPoint = new Point(0, 0);

                ArcSegment firstArcSegment = new ArcSegment(new Point(size / 2, size / 2), new Size(size / 2, size / 2), 0, false, SweepDirection.Clockwise, false);
                ArcSegment secondArcSegment = new ArcSegment(new Point(0, size), new Size(size / 2, size / 2), 0, false, SweepDirection.Clockwise, false);
                ArcSegment thirdArcSegment = new ArcSegment(new Point(-size / 2, size / 2), new Size(size / 2, size / 2), 0, false, SweepDirection.Clockwise, false);
                ArcSegment fourthArcSegment = new ArcSegment(new Point(0, 0), new Size(size / 2, size / 2), 0, false, SweepDirection.Clockwise, false);

                pFigure.Segments.Add(firstArcSegment);
                pFigure.Segments.Add(secondArcSegment);
                pFigure.Segments.Add(thirdArcSegment);
                pFigure.Segments.Add(fourthArcSegment);
                animationPath.Figures.Add(pFigure);

                DoubleAnimationUsingPath animationX = new DoubleAnimationUsingPath();
                animationX.PathGeometry = animationPath;
                // With half acceleration and half deceleration, the dot speeds up over the first
                // second and slows over the second.
                animationX.AccelerationRatio = ACCELERATION_RATIO;
                animationX.DecelerationRatio = DECELERATION_RATIO;
                animationX.Duration = TimeSpan.FromSeconds(ANIMATION_DURATION);
                // Both axes share the same path, timing and 0.1 s delay, so X and Y stay in step
                // and one loop of the storyboard lasts 2.1 s.
                animationX.BeginTime = TimeSpan.FromSeconds(INITIAL_BEGIN_TIME);
                animationX.FillBehavior = FillBehavior.HoldEnd;
                animationX.Source = PathAnimationSource.X;
                Storyboard.SetTargetName(animationX, "AnimatedTranslateTransform");
                Storyboard.SetTargetProperty(animationX, new PropertyPath(TranslateTransform.XProperty));

                DoubleAnimationUsingPath animationY = new DoubleAnimationUsingPath();
                animationY.PathGeometry = animationPath;
                animationY.AccelerationRatio = ACCELERATION_RATIO;
                animationY.DecelerationRatio = DECELERATION_RATIO;
                animationY.Duration = TimeSpan.FromSeconds(ANIMATION_DURATION);
                animationY.BeginTime = TimeSpan.FromSeconds(INITIAL_BEGIN_TIME);
                animationY.FillBehavior = FillBehavior.HoldEnd;
                animationY.Source = PathAnimationSource.Y;
                Storyboard.SetTargetName(animationY, "AnimatedTranslateTransform");
                Storyboard.SetTargetProperty(animationY, new PropertyPath(TranslateTransform.YProperty));

                pathAnimationStoryboard = new Storyboard();
                // Holding the end values keeps the ellipse at the path start between a completion
                // and the restart.
                pathAnimationStoryboard.FillBehavior = FillBehavior.HoldEnd;
                // The per-dot delay applies to the first loop only; restarts use zero, and because
                // every loop has the same length the offsets between dots persist.
                pathAnimationStoryboard.BeginTime = TimeSpan.FromSeconds(beginTime);
                pathAnimationStoryboard.Children.Add(animationX);
                pathAnimationStoryboard.Children.Add(animationY);
                pathAnimationStoryboard.Completed += (e, a) =>
                {
                    // callback is the static field of LoadingRing; clearing it after one run means
                    // only the first ellipse to finish after stop calls it.
                    if (ending)
                    {
                        if(callback != null)
                        {
                            callback();
                        }
                        callback = null;
                    }
                    else
                    {
                        pathAnimationStoryboard.BeginTime = TimeSpan.FromSeconds(0);
                        pathAnimationStoryboard.Begin(this);
                    }
                };
            }

            public void start()
            {
                // The storyboard begins only when the ellipse raises Loaded; nothing starts here
                // directly.
                circle.Loaded += (sender, e) =>
                {
                    pathAnimationStoryboard.Begin(this);
                };
            }

            
            public void end()
            {
                // Sets one iteration and raises the flag, which the Completed handler checks when
                // the current loop finishes.
                pathAnimationStoryboard.RepeatBehavior = new RepeatBehavior(1);
                this.ending = true;
            }
        }

        private struct AnimatedCircle
        {
            public PathAnimation animation;
            public Ellipse circle;
        }

        public delegate void OnEndCallback();

        private double size;
        private List<AnimatedCircle> animatedCircles;
        /// <summary>
        /// Static, so one pending callback is shared by all LoadingRing instances, and each stop
        /// call replaces it.
        /// </summary>
        private static OnEndCallback callback = null;

        public LoadingRing(double size)
        {
            this.size = size;
            this.animatedCircles = new List<AnimatedCircle>();
            init();
        }

        public void reset()
        {
            init();
        }

        /// <summary>
        /// Clears earlier children and records first, so reset rebuilds five fresh ellipses and
        /// storyboards.
        /// </summary>
        private void init()
        {
            this.Width = this.Height = size;
            this.Children.Clear();
            animatedCircles.Clear();

            for(int i = 0; i < 5; i++)
            {
                AnimatedCircle animatedCircle = new AnimatedCircle();
                animatedCircle.circle = new Ellipse();
                animatedCircle.circle.Fill = Brushes.White;
                // Dots are a tenth of the ring size, with their top-left corner at the middle of
                // the top edge, where the path starts; they stay invisible until animate.
                animatedCircle.circle.Width = animatedCircle.circle.Height = size / 10;

                animatedCircle.circle.VerticalAlignment = System.Windows.VerticalAlignment.Top;
                animatedCircle.circle.HorizontalAlignment = HorizontalAlignment.Left;
                animatedCircle.circle.Margin = new Thickness(size / 2, 0, 0, 0);

                animatedCircle.circle.Opacity = 0;
                Children.Add(animatedCircle.circle);

                // Begin offsets are 0, 0.12, 0.24, 0.36 and 0.48 s for i = 0 to 4.
                animatedCircle.animation = new PathAnimation(animatedCircle.circle, size, 0.12 * i);
                animatedCircles.Add(animatedCircle);
            }
        }

        public void animate()
        {
            foreach(AnimatedCircle circle in animatedCircles)
            {
                circle.circle.Opacity = 1;
                circle.animation.start();
            }
        }

        public void stop(OnEndCallback callback)
        {
            // The callback is stored before the animations are flagged, so it is in place before
            // any Completed handler sees the ending flag.
            LoadingRing.callback = callback;
            for(int i = 0; i < animatedCircles.Count; i++)
            {
                animatedCircles[i].animation.end();
            }
        }
        
    }
}
