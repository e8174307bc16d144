print("pal main")
