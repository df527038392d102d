namespace LFAOIRecipe {
    
    
    /// <summary>
    /// Window_Loading
    /// </summary>
    internal partial class Window_Loading : System.Windows.Window {
        
        public int process_cur;
        
        public int process_all;
        
        public bool one_step_ok;
        
        public System.ComponentModel.BackgroundWorker worker;
        
        /// <summary>
        /// Window_Loading
        /// </summary>
        public Window_Loading(string message, int model_number) {
            this.InitializeComponent();
            
            // 获取需要增加的进度条步数
            this.tb_Message.Text = message;
            
            // Counts below 2 become 2, which keeps the divisor in Window_Update above zero.
            if (model_number < 2) { model_number = 2; }
            this.process_all = model_number;
            this.process_cur = 0;
            this.worker = new System.ComponentModel.BackgroundWorker();
            this.worker.WorkerReportsProgress = true;
            this.worker.DoWork += new System.ComponentModel.DoWorkEventHandler(this.worker_DoWork);
            this.worker.ProgressChanged += new System.ComponentModel.ProgressChangedEventHandler(this.worker_ProgressChanged);
            // 启动异步
            this.worker.RunWorkerAsync();
            this.one_step_ok = false;
        }
        
        public Window_Loading(string message) {
            this.InitializeComponent();
            this.tb_Message.Text = message;
        }
        
        // 更新进度条(model_current：当前进度值)
        public void Window_Update(int model_current) {
            // 修改进度条
            double cc = System.Math.Round((model_current + 1) * (this.pbStatus.Maximum / this.process_all), 4);
            // Step model_current is 0-based: with Maximum 100 and process_all 4, step 0 shows 25
            // and step 3 shows 100. Invoke runs SetValue on the bar's thread and waits, so this
            // may be called from any thread. process_all is set only by the step count
            // constructor.
            this.pbStatus.Dispatcher.Invoke(new System.Action<System.Windows.DependencyProperty, System.Object>(this.pbStatus.SetValue), System.Windows.Threading.DispatcherPriority.Background, new object[] {
                        System.Windows.Controls.Primitives.RangeBase.ValueProperty,
                        cc});
        }
        
        // 做多线程操作，防止卡爆主线程
        private void worker_DoWork(object sender, System.ComponentModel.DoWorkEventArgs e) {
            int cur_value = 0;
            double rate = 100 * (float)this.process_cur / (float)this.process_all;
            cur_value = (int)rate;
        }
        
        // 多线程进度条报告处理
        private void worker_ProgressChanged(object sender, System.ComponentModel.ProgressChangedEventArgs e) {
            // BackgroundWorker raises ProgressChanged on the thread that started it, the window's
            // thread here, so the bar is set directly.
            this.pbStatus.Value = e.ProgressPercentage;
            this.pbStatus.UpdateLayout();
            this.one_step_ok = true;
        }
    }
}
